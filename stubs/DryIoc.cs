// Stand-in for DryIoc (the IoC container library, not served here): Container, Rules, Scope, IContainer,
// ContainerException and the Resolve/Register calls the program makes. The container hands the
// attributed parts on to System.ComponentModel.Composition (see DryIoc.MefAttributedModel.cs): a MEF
// CompositionContainer over one export provider that answers from the registered assemblies' catalogs,
// the explicitly registered instances and types, and DryIoc's wrappers (IEnumerable<T> or T[] of every
// export, of Lazy<T> items, of Tuple<T, TMetadata> items).
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Linq;
using System.Reflection;

namespace DryIoc
{
    public enum IfUnresolved
    {
        Throw,
        ReturnDefault
    }

    public interface IResolver
    {
        object Resolve(Type serviceType, IfUnresolved ifUnresolved = IfUnresolved.Throw);

        object Resolve(Type serviceType, object serviceKey, IfUnresolved ifUnresolved = IfUnresolved.Throw);

        IEnumerable<object> ResolveMany(Type serviceType);
    }

    public interface IRegistrator
    {
        /// <summary>Registers a ready instance under the service type (and key, if given).</summary>
        void RegisterInstance(Type serviceType, object instance, object serviceKey = null);

        /// <summary>Registers an implementation type, created by the container (once when singleton).</summary>
        void Register(Type serviceType, Type implementationType, bool singleton, object serviceKey = null);
    }

    public interface IContainer : IResolver, IRegistrator, IDisposable
    {
        Rules Rules { get; }
    }

    /// <summary>The container's rules: the two that the program's rules (Prism's defaults) switch on.</summary>
    public sealed class Rules
    {
        public static readonly Rules Default = new Rules(false, false);

        private Rules(bool concreteTypeDynamicRegistrations, bool selectLastRegisteredFactory)
        {
            ConcreteTypeDynamicRegistrations = concreteTypeDynamicRegistrations;
            SelectLastRegisteredFactory = selectLastRegisteredFactory;
        }

        /// <summary>An unregistered concrete class is created on request (transient).</summary>
        internal bool ConcreteTypeDynamicRegistrations { get; }

        /// <summary>Of several services for a single request, the last registered wins (else it is an error).</summary>
        internal bool SelectLastRegisteredFactory { get; }

        internal Rules WithConcreteTypeDynamicRegistrations()
        {
            return new Rules(true, SelectLastRegisteredFactory);
        }

        internal Rules WithSelectLastRegisteredFactory()
        {
            return new Rules(ConcreteTypeDynamicRegistrations, true);
        }
    }

    /// <summary>
    /// Nothing in this stub reads WaitForScopedServiceIsCreatedTimeoutTicks, so setting it has no
    /// effect here. In DryIoc the value bounds how long a resolution waits for a scoped or shared
    /// service that another thread is still creating. This Scope is also only a static holder of
    /// that one field, not DryIoc's scope class.
    /// </summary>
    public static class Scope
    {
        /// <summary>How long (ticks) a resolution waits for a scoped or shared service being created on another thread.</summary>
        public static int WaitForScopedServiceIsCreatedTimeoutTicks = 5000;
    }

    /// <summary>A failed resolution; CollectedExceptions holds the root causes.</summary>
    public class ContainerException : InvalidOperationException
    {
        public ContainerException(string message, Exception innerException = null)
            : base(message, innerException)
        {
            var causes = new List<Exception>();
            Collect(innerException, causes);
            CollectedExceptions = causes;
        }

        public IList<Exception> CollectedExceptions { get; }

        private static void Collect(Exception exception, List<Exception> causes)
        {
            if (exception == null)
            {
                return;
            }

            if (exception is CompositionException composition && composition.Errors.Count > 0)
            {
                foreach (var error in composition.Errors)
                {
                    if (error.Exception != null)
                    {
                        Collect(error.Exception, causes);
                    }
                    else
                    {
                        causes.Add(new CompositionException(error.Description));
                    }
                }

                return;
            }

            if (exception is TargetInvocationException || exception is ComposablePartException)
            {
                if (exception.InnerException != null)
                {
                    Collect(exception.InnerException, causes);
                    return;
                }
            }

            causes.Add(exception);
        }
    }

    public class Container : IContainer
    {
        private readonly ServiceHub _hub;
        private readonly CompositionContainer _composition;

        public Container()
            : this(Rules.Default)
        {
        }

        public Container(Rules rules)
        {
            Rules = rules ?? Rules.Default;
            _hub = new ServiceHub(this);
            _composition = new CompositionContainer(CompositionOptions.DisableSilentRejection | CompositionOptions.IsThreadSafe, _hub);
        }

        public Rules Rules { get; }

        /// <summary>Whether the MEF attributed model was switched on (WithMefAttributedModel).</summary>
        internal bool MefAttributedModel { get; set; }

        internal CompositionContainer Composition => _composition;

        public object Resolve(Type serviceType, IfUnresolved ifUnresolved = IfUnresolved.Throw)
        {
            return Resolve(serviceType, null, ifUnresolved);
        }

        public object Resolve(Type serviceType, object serviceKey, IfUnresolved ifUnresolved = IfUnresolved.Throw)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException(nameof(serviceType));
            }

            try
            {
                if (serviceKey == null && ServiceHub.TryGetCollectionItemType(serviceType, out var itemType))
                {
                    return _hub.CreateCollection(itemType, serviceType.IsArray);
                }

                if (serviceKey == null && serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(Lazy<>))
                {
                    var inner = serviceType.GetGenericArguments()[0];
                    var lazyFactory = typeof(Container).GetMethod(nameof(CreateLazy), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(inner);
                    return lazyFactory.Invoke(this, null);
                }

                // A service key that is not a string is dropped here, so the lookup falls back to
                // the plain contract name of the type. DryIoc matches a key of any type by
                // equality.
                var definition = _hub.CreateImport(serviceType, serviceKey as string, ifUnresolved == IfUnresolved.Throw ? ImportCardinality.ExactlyOne : ImportCardinality.ZeroOrOne);
                var export = _composition.GetExports(definition).FirstOrDefault();
                return export?.Value;
            }
            catch (Exception exception) when (!(exception is ContainerException))
            {
                if (ifUnresolved == IfUnresolved.ReturnDefault && exception is ImportCardinalityMismatchException)
                {
                    return null;
                }

                throw new ContainerException($"Unable to resolve {serviceType.FullName}{(serviceKey == null ? "" : " with key \"" + serviceKey + "\"")}: {exception.Message}", exception);
            }
        }

        private Lazy<T> CreateLazy<T>()
        {
            return new Lazy<T>(() => (T)Resolve(typeof(T)));
        }

        public IEnumerable<object> ResolveMany(Type serviceType)
        {
            try
            {
                var definition = _hub.CreateImport(serviceType, null, ImportCardinality.ZeroOrMore);
                // Every service is created at this call, and the list it gives stays fixed.
                // DryIoc's ResolveMany by default returns a lazy enumerable that resolves the
                // services as it is iterated.
                return _composition.GetExports(definition).Select(e => e.Value).ToList();
            }
            catch (Exception exception) when (!(exception is ContainerException))
            {
                throw new ContainerException($"Unable to resolve the services of {serviceType.FullName}: {exception.Message}", exception);
            }
        }

        public void RegisterInstance(Type serviceType, object instance, object serviceKey = null)
        {
            _hub.Add(new Registration(this, serviceType, serviceKey, null, true, instance));
        }

        public void Register(Type serviceType, Type implementationType, bool singleton, object serviceKey = null)
        {
            _hub.Add(new Registration(this, serviceType, serviceKey, implementationType, singleton, null));
        }

        /// <summary>Adds the exported parts of the given types (MefAttributedModel.RegisterExports).</summary>
        internal void AddParts(IEnumerable<Type> types)
        {
            var parts = new List<ComposablePartDefinition>();
            foreach (var type in types)
            {
                try
                {
                    var part = AttributedModelServices.CreatePartDefinition(type, null, true);
                    // Reading the imports and exports loads the types they name; a part that cannot
                    // be described (e.g. a view whose framework is not present) is left out.
                    if (part != null && part.ExportDefinitions.Any() && part.ImportDefinitions.All(i => i != null))
                    {
                        parts.Add(WithResolvableConstructor(type, part));
                    }
                }
                catch (Exception)
                {
                }
            }

            if (parts.Count == 0)
            {
                return;
            }

            var provider = new CatalogExportProvider(new PartCatalog(parts), CompositionOptions.DisableSilentRejection | CompositionOptions.IsThreadSafe)
            {
                SourceProvider = _composition
            };
            _hub.Add(provider);
        }

        /// <summary>
        /// A part with neither an [ImportingConstructor] nor a parameterless constructor is created, as the
        /// program's rules ask (constructor with resolvable arguments), through its widest constructor, whose
        /// parameters become imports.
        /// </summary>
        private static ComposablePartDefinition WithResolvableConstructor(Type type, ComposablePartDefinition part)
        {
            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (constructors.Any(c => c.IsDefined(typeof(ImportingConstructorAttribute), false) || c.GetParameters().Length == 0))
            {
                return part;
            }

            var constructor = constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                return part;
            }

            var imports = part.ImportDefinitions.Where(i => !ReflectionModelServices.IsImportingParameter(i)).ToList();
            foreach (var parameter in constructor.GetParameters())
            {
                var import = parameter.GetCustomAttribute<ImportAttribute>();
                var contractType = import?.ContractType ?? parameter.ParameterType;
                IEnumerable<KeyValuePair<string, Type>> metadata = Enumerable.Empty<KeyValuePair<string, Type>>();
                if (contractType.IsGenericType && contractType.GetGenericTypeDefinition() == typeof(Lazy<,>))
                {
                    metadata = ServiceHub.RequiredMetadata(contractType.GetGenericArguments()[1]);
                }

                if (contractType.IsGenericType && (contractType.GetGenericTypeDefinition() == typeof(Lazy<>) || contractType.GetGenericTypeDefinition() == typeof(Lazy<,>)))
                {
                    contractType = contractType.GetGenericArguments()[0];
                }

                var lazyParameter = parameter;
                imports.Add(ReflectionModelServices.CreateImportDefinition(
                    new Lazy<ParameterInfo>(() => lazyParameter),
                    import?.ContractName ?? AttributedModelServices.GetContractName(contractType),
                    AttributedModelServices.GetTypeIdentity(contractType),
                    metadata,
                    import?.AllowDefault == true || parameter.HasDefaultValue ? ImportCardinality.ZeroOrOne : ImportCardinality.ExactlyOne,
                    CreationPolicy.Any,
                    null));
            }

            var exports = part.ExportDefinitions.ToList();
            var partMetadata = part.Metadata;
            return ReflectionModelServices.CreatePartDefinition(
                new Lazy<Type>(() => type),
                ReflectionModelServices.IsDisposalRequired(part),
                new Lazy<IEnumerable<ImportDefinition>>(() => imports),
                new Lazy<IEnumerable<ExportDefinition>>(() => exports),
                new Lazy<IDictionary<string, object>>(() => partMetadata),
                null);
        }

        /// <summary>Creates an instance of a class: its [ImportingConstructor] or else the widest public constructor whose arguments resolve; then its [Import] members are set.</summary>
        internal object CreateInstance(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            var importing = constructors.Where(c => c.IsDefined(typeof(ImportingConstructorAttribute), false)).ToList();
            var candidates = importing.Count > 0 ? importing : constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).ToList();
            if (candidates.Count == 0)
            {
                throw new ContainerException($"{type.FullName} has no public constructor.");
            }

            Exception lastError = null;
            foreach (var constructor in candidates)
            {
                object[] arguments;
                try
                {
                    arguments = constructor.GetParameters().Select(ResolveParameter).ToArray();
                }
                catch (ContainerException exception)
                {
                    lastError = exception;
                    continue;
                }

                object instance;
                try
                {
                    instance = constructor.Invoke(arguments);
                }
                catch (TargetInvocationException exception)
                {
                    throw new ContainerException($"The constructor of {type.FullName} failed: {exception.InnerException?.Message}", exception.InnerException);
                }

                if (MefAttributedModel)
                {
                    SatisfyMemberImports(instance);
                }

                return instance;
            }

            throw new ContainerException($"Unable to create {type.FullName}: {lastError?.Message}", lastError);
        }

        private object ResolveParameter(ParameterInfo parameter)
        {
            var import = parameter.GetCustomAttribute<ImportAttribute>();
            var value = Resolve(parameter.ParameterType, import?.ContractName, parameter.HasDefaultValue || (import?.AllowDefault ?? false) ? IfUnresolved.ReturnDefault : IfUnresolved.Throw);
            if (value == null && parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }

            return value;
        }

        /// <summary>Sets the [Import]/[ImportMany] fields and properties of an instance the container did not create through a catalog.</summary>
        internal void SatisfyMemberImports(object instance)
        {
            var type = instance.GetType();
            var hasImports = false;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Any(m => (m is FieldInfo || m is PropertyInfo) && (m.IsDefined(typeof(ImportAttribute), false) || m.IsDefined(typeof(ImportManyAttribute), false))))
                {
                    hasImports = true;
                    break;
                }
            }

            if (!hasImports)
            {
                return;
            }

            var definition = AttributedModelServices.CreatePartDefinition(type, null);
            var memberImports = definition.ImportDefinitions.Where(i => !ReflectionModelServices.IsImportingParameter(i)).ToList();
            var membersOnly = ReflectionModelServices.CreatePartDefinition(
                new Lazy<Type>(() => type),
                false,
                new Lazy<IEnumerable<ImportDefinition>>(() => memberImports),
                new Lazy<IEnumerable<ExportDefinition>>(() => Enumerable.Empty<ExportDefinition>()),
                new Lazy<IDictionary<string, object>>(() => new Dictionary<string, object>()),
                null);
            try
            {
                _composition.SatisfyImportsOnce(AttributedModelServices.CreatePart(membersOnly, instance));
            }
            catch (CompositionException exception)
            {
                throw new ContainerException($"Unable to set the imports of {type.FullName}: {exception.Message}", exception);
            }
        }

        /// <summary>
        /// This disposes only the CompositionContainer. A singleton that a Registration created
        /// through Register is held only by that Registration, so nothing here disposes it.
        /// DryIoc's Dispose also disposes the disposable singletons it created.
        /// </summary>
        public void Dispose()
        {
            _composition.Dispose();
        }
    }

    /// <summary>The part definitions of one RegisterExports call.</summary>
    internal sealed class PartCatalog : ComposablePartCatalog
    {
        private readonly List<ComposablePartDefinition> _parts;

        public PartCatalog(List<ComposablePartDefinition> parts)
        {
            _parts = parts;
        }

        public override IQueryable<ComposablePartDefinition> Parts => _parts.AsQueryable();

        public override IEnumerator<ComposablePartDefinition> GetEnumerator()
        {
            return _parts.GetEnumerator();
        }
    }

    /// <summary>An explicitly registered service: an instance, or a type created by the container.</summary>
    internal sealed class Registration
    {
        private readonly Container _container;
        private readonly Type _implementationType;
        private readonly bool _singleton;
        private object _instance;

        public Registration(Container container, Type serviceType, object serviceKey, Type implementationType, bool singleton, object instance)
        {
            _container = container;
            _implementationType = implementationType;
            _singleton = singleton;
            _instance = instance;
            // As in Resolve, a service key counts here only when it is a string; any other key
            // object is ignored. The service is then registered under its type's contract name, as
            // if it had no key, and a keyed Resolve with that same key object will not find it.
            Definition = new ExportDefinition(
                serviceKey as string ?? AttributedModelServices.GetContractName(serviceType),
                new Dictionary<string, object>
                {
                    { CompositionConstants.ExportTypeIdentityMetadataName, AttributedModelServices.GetTypeIdentity(serviceType) },
                    { CompositionConstants.PartCreationPolicyMetadataName, singleton ? CreationPolicy.Shared : CreationPolicy.NonShared }
                });
        }

        public ExportDefinition Definition { get; }

        public Export CreateExport()
        {
            return new Export(Definition, GetValue);
        }

        private object GetValue()
        {
            if (!_singleton)
            {
                return _container.CreateInstance(_implementationType);
            }

            lock (this)
            {
                if (_instance == null)
                {
                    _instance = _container.CreateInstance(_implementationType);
                }

                return _instance;
            }
        }
    }

    /// <summary>The one export provider of the container's CompositionContainer.</summary>
    internal sealed class ServiceHub : ExportProvider
    {
        private readonly Container _container;
        private readonly List<object> _sources = new List<object>();
        private readonly Dictionary<string, Type> _contractTypes = new Dictionary<string, Type>();

        public ServiceHub(Container container)
        {
            _container = container;
        }

        public void Add(object source)
        {
            lock (_sources)
            {
                _sources.Add(source);
            }
        }

        public ContractBasedImportDefinition CreateImport(Type type, string contractName, ImportCardinality cardinality)
        {
            var name = contractName ?? AttributedModelServices.GetContractName(type);
            lock (_contractTypes)
            {
                _contractTypes[AttributedModelServices.GetContractName(type)] = type;
            }

            return new ContractBasedImportDefinition(name, AttributedModelServices.GetTypeIdentity(type), null, cardinality, false, false, CreationPolicy.Any);
        }


        protected override IEnumerable<Export> GetExportsCore(ImportDefinition definition, AtomicComposition atomicComposition)
        {
            var importType = ImportType(definition);
            if (definition.Cardinality != ImportCardinality.ZeroOrMore && importType != null
                && TryGetCollectionItemType(importType, out var itemType)
                && (definition.ContractName == AttributedModelServices.GetContractName(importType) || definition.ContractName == AttributedModelServices.GetContractName(itemType)))
            {
                // DryIoc's wrapper: a single import of IEnumerable<T> (plain or [Import(typeof(T))]) takes every export of T.
                var exportDefinition = new ExportDefinition(definition.ContractName, new Dictionary<string, object>
                {
                    { CompositionConstants.ExportTypeIdentityMetadataName, AttributedModelServices.GetTypeIdentity(importType) }
                });
                return new[] { new Export(exportDefinition, () => CreateCollection(itemType, importType.IsArray)) };
            }

            var found = FromSources(definition, atomicComposition);
            if (definition.Cardinality != ImportCardinality.ZeroOrMore)
            {
                if (found.Count > 1 && _container.Rules.SelectLastRegisteredFactory)
                {
                    return new[] { found[found.Count - 1] };
                }

                if (found.Count == 0 && definition.Cardinality == ImportCardinality.ExactlyOne && _container.Rules.ConcreteTypeDynamicRegistrations
                    && importType != null && definition.ContractName == AttributedModelServices.GetContractName(importType) && IsCreatable(importType))
                {
                    var exportDefinition = new ExportDefinition(definition.ContractName, new Dictionary<string, object>
                    {
                        { CompositionConstants.ExportTypeIdentityMetadataName, AttributedModelServices.GetTypeIdentity(importType) },
                        { CompositionConstants.PartCreationPolicyMetadataName, CreationPolicy.NonShared }
                    });
                    return new[] { new Export(exportDefinition, () => _container.CreateInstance(importType)) };
                }
            }

            return found;
        }

        private List<Export> FromSources(ImportDefinition definition, AtomicComposition atomicComposition)
        {
            object[] sources;
            lock (_sources)
            {
                sources = _sources.ToArray();
            }

            var many = definition is ContractBasedImportDefinition contract
                ? new ContractBasedImportDefinition(contract.ContractName, contract.RequiredTypeIdentity, contract.RequiredMetadata, ImportCardinality.ZeroOrMore, contract.IsRecomposable, false, contract.RequiredCreationPolicy, contract.Metadata)
                : definition;
            var found = new List<Export>();
            foreach (var source in sources)
            {
                if (source is Registration registration)
                {
                    if (definition.IsConstraintSatisfiedBy(registration.Definition))
                    {
                        found.Add(registration.CreateExport());
                    }
                }
                else if (source is ExportProvider provider)
                {
                    provider.TryGetExports(many, atomicComposition, out var exports);
                    if (exports != null)
                    {
                        found.AddRange(exports);
                    }
                }
            }

            return found;
        }

        private static bool IsCreatable(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && type != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructors().Length > 0;
        }

        /// <summary>The type of the importing member or parameter (Lazy unwrapped), or the type a Resolve asked for.</summary>
        private Type ImportType(ImportDefinition definition)
        {
            Type type = null;
            try
            {
                if (definition.GetType() == typeof(ContractBasedImportDefinition))
                {
                    // One of the container's own requests (Resolve): its type is in the map below.
                    type = null;
                }
                else if (ReflectionModelServices.IsImportingParameter(definition))
                {
                    type = ReflectionModelServices.GetImportingParameter(definition).Value.ParameterType;
                }
                else
                {
                    var accessor = ReflectionModelServices.GetImportingMember(definition).GetAccessors().FirstOrDefault(a => a != null);
                    type = accessor switch
                    {
                        FieldInfo field => field.FieldType,
                        PropertyInfo property => property.PropertyType,
                        MethodInfo method => method.ReturnType != typeof(void) ? method.ReturnType : method.GetParameters()[0].ParameterType,
                        _ => null
                    };
                }
            }
            catch (Exception)
            {
                type = null;
            }

            if (type == null)
            {
                lock (_contractTypes)
                {
                    _contractTypes.TryGetValue(definition.ContractName, out type);
                }

                return type;
            }

            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Lazy<>) || type.GetGenericTypeDefinition() == typeof(Lazy<,>)))
            {
                type = type.GetGenericArguments()[0];
            }

            return type;
        }

        public static bool TryGetCollectionItemType(Type type, out Type itemType)
        {
            itemType = null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                itemType = type.GetGenericArguments()[0];
            }
            else if (type.IsArray && type.GetArrayRank() == 1)
            {
                itemType = type.GetElementType();
            }

            return itemType != null;
        }

        /// <summary>Every export of the item's service, as the item type asks: T, Lazy&lt;T&gt;, Lazy&lt;T, TMetadata&gt;, Tuple&lt;T or Lazy&lt;T&gt;, TMetadata&gt;; as a list or an array.</summary>
        public object CreateCollection(Type itemType, bool asArray = false)
        {
            var method = typeof(ServiceHub).GetMethod(nameof(CreateCollectionOf), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(itemType);
            var items = (System.Collections.IList)method.Invoke(this, null);
            if (!asArray)
            {
                return items;
            }

            var array = Array.CreateInstance(itemType, items.Count);
            items.CopyTo(array, 0);
            return array;
        }

        private List<TItem> CreateCollectionOf<TItem>()
        {
            var itemType = typeof(TItem);
            var serviceType = itemType;
            Type metadataType = null;
            var lazy = false;
            var tuple = false;
            if (itemType.IsGenericType && itemType.GetGenericTypeDefinition() == typeof(Tuple<,>))
            {
                tuple = true;
                serviceType = itemType.GetGenericArguments()[0];
                metadataType = itemType.GetGenericArguments()[1];
            }

            if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(Lazy<>))
            {
                lazy = true;
                serviceType = serviceType.GetGenericArguments()[0];
            }
            else if (!tuple && serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(Lazy<,>))
            {
                lazy = true;
                metadataType = serviceType.GetGenericArguments()[1];
                serviceType = serviceType.GetGenericArguments()[0];
            }

            var definition = CreateImport(serviceType, null, ImportCardinality.ZeroOrMore);
            if (metadataType != null)
            {
                definition = new ContractBasedImportDefinition(definition.ContractName, definition.RequiredTypeIdentity, RequiredMetadata(metadataType), ImportCardinality.ZeroOrMore, false, false, CreationPolicy.Any);
            }

            var result = new List<TItem>();
            foreach (var export in _container.Composition.GetExports(definition))
            {
                object service = lazy ? CreateLazy(serviceType, metadataType, export, tuple) : export.Value;
                object item = service;
                if (tuple)
                {
                    var metadataView = typeof(AttributedModelServices).GetMethod(nameof(AttributedModelServices.GetMetadataView)).MakeGenericMethod(metadataType).Invoke(null, new object[] { export.Metadata });
                    item = Activator.CreateInstance(itemType, service, metadataView);
                }

                result.Add((TItem)item);
            }

            return result;
        }

        private static object CreateLazy(Type serviceType, Type metadataType, Export export, bool tuple)
        {
            var factory = typeof(ServiceHub).GetMethod(nameof(CreateLazyOf), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(serviceType);
            if (metadataType == null || tuple)
            {
                return factory.Invoke(null, new object[] { export });
            }

            var withMetadata = typeof(ServiceHub).GetMethod(nameof(CreateLazyWithMetadataOf), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(serviceType, metadataType);
            return withMetadata.Invoke(null, new object[] { export });
        }

        private static Lazy<T> CreateLazyOf<T>(Export export)
        {
            return new Lazy<T>(() => (T)export.Value);
        }

        private static Lazy<T, TMetadata> CreateLazyWithMetadataOf<T, TMetadata>(Export export)
        {
            return new Lazy<T, TMetadata>(() => (T)export.Value, AttributedModelServices.GetMetadataView<TMetadata>(export.Metadata));
        }

        /// <summary>The metadata a view needs: its readable properties that have no default value.</summary>
        internal static IEnumerable<KeyValuePair<string, Type>> RequiredMetadata(Type metadataType)
        {
            if (!metadataType.IsInterface)
            {
                return Enumerable.Empty<KeyValuePair<string, Type>>();
            }

            return metadataType.GetProperties()
                .Concat(metadataType.GetInterfaces().SelectMany(i => i.GetProperties()))
                .Where(p => p.CanRead && !p.IsDefined(typeof(System.ComponentModel.DefaultValueAttribute), false))
                .Select(p => new KeyValuePair<string, Type>(p.Name, p.PropertyType))
                .ToList();
        }
    }

    public static class Registrator
    {
        /// <summary>Registers the instance under its static type T.</summary>
        public static void RegisterInstance<T>(this IRegistrator registrator, T instance, object serviceKey = null)
        {
            registrator.RegisterInstance(typeof(T), instance, serviceKey);
        }

        /// <summary>Registers TImplementation under TService; without a reuse each resolve creates a new one.</summary>
        public static void Register<TService, TImplementation>(this IRegistrator registrator, object serviceKey = null)
            where TImplementation : TService
        {
            registrator.Register(typeof(TService), typeof(TImplementation), false, serviceKey);
        }
    }
}
