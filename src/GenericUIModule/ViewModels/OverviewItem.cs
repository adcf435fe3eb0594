namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// One widget of a card's channel as an overview lists it: the channel's point id and name.
    /// </summary>
    public class OverviewItem
    {
        public OverviewItem(StatusNodeElement widget, TextStatusValueElement pointId, TextStatusValueElement name)
        {
            PointId = pointId;
            Name = name;
        }

        public TextStatusValueElement PointId { get; }

        public TextStatusValueElement Name { get; }
    }
}
