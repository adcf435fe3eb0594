/*
 * Plain data holder that pairs a numeric Id with a Title.
 */
namespace SyvaTec.Services.ModbusService
{
    public class MuceGroup
    {
        public int Id { get; set; }

        public string Title { get; set; }
    }
}
