/*
 * Exports, through MEF, a built-in component set: the constructor builds the component list by
 * running each category initializer in a fixed order, then the obsolete-entry initializer, and
 * both results are exposed as sequences.
 */
using CommonDeviceInterface.ComponentsDatabase.UpdateSet;
using CommonDeviceInterfaces.ComponentsDatabase;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace ComponentsDatabaseModule
{
    [Export(typeof(IComponentSet))]
    public partial class InternalComponentsDatabase : IComponentSet
    {
        List<BaseComponent> _components;
        List<ObsoleteComponents> _obsolete;

        public InternalComponentsDatabase()
        {
            InitComponents();
            InitObsolete();            
        }

        public IEnumerable<BaseComponent> Components => _components;
        public IEnumerable<ObsoleteComponents> Obsolete => _obsolete;

        void InitComponents()
        {
            // Created before any category initializer runs, so each one works on a fresh, empty
            // list.
            _components = new List<BaseComponent>();
            InitSensors();
            InitProcessInputs();
            InitConverters();
            InitCables();
            InitSensorCables();
            InitMaterials();
            InitLoadResistors();
            InitBarriers();
        }
    }
}
