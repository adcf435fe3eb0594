/*
 * A named scalar source that adds nothing to AbstractScalarSource; its constructor passes the
 * name, module id and display-name string id straight to the base.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using WendyProfileModule.Interfaces;

namespace LanviVia.Profile
{
    public class COKScalarSource : AbstractScalarSource
    {
        public COKScalarSource(string name, string moduleId, 
            string displayNameStringId) : base(name, moduleId, displayNameStringId)
        {
        }
    }
}
