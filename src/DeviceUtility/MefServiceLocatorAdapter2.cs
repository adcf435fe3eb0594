/*
 * Adapts a DryIoc container to the CommonServiceLocator base class, so ServiceLocator lookups
 * resolve through the container: single instances by type and optional key, and all registrations
 * of a type as a sequence.
 */
using CommonServiceLocator;
using DryIoc;
using System;
using System.Collections.Generic;

namespace DeviceUtility
{
    public class MefServiceLocatorAdapter2 : ServiceLocatorImplBase
    {
        private readonly IContainer compositionContainer;

        public MefServiceLocatorAdapter2(IContainer compositionContainer)
        {
            this.compositionContainer = compositionContainer;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return compositionContainer.ResolveMany(serviceType);
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return compositionContainer.Resolve(serviceType, key);
        }
    }
}
