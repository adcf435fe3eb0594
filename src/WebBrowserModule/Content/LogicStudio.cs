using CommonUIInterface.WebContent;
using System.ComponentModel.Composition;

namespace WebBrowserModule.Content
{
    [Export(typeof(ILogicStudio))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LogicStudio : ILogicStudio
    {
        /// <summary>
        /// Set during Cef initialization, so it is null before the factory has been created.
        /// </summary>
        public string StartUrl { get; set; }
    }
}
