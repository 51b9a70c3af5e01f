// Stand-in for Zenject (DiContainer): bindings and injection. A value is looked up by contract
// (and id) in this container, then in its parents; it is made by its binding (an instance, a
// constructor with resolved arguments, a new component on a new GameObject, a prefab) and then
// its [Inject] fields, properties and methods are filled (base classes first). Bindings may be
// added at any time: the framework binds most of its services from callbacks after installing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly DiContainer parent;
        private readonly List<Binding> bindings = new List<Binding>();
        private readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();
        private readonly Dictionary<Binding, object> instances = new Dictionary<Binding, object>();
        private List<Binding> pendingNonLazy;
        internal UnityEngine.SceneManagement.Scene scene;

        public DiContainer(DiContainer parent)
        {
            this.parent = parent;
        }

        public ConcreteBinder Bind<TContract>()
        {
            return Add(typeof(TContract));
        }

        /// <summary>Binds the type under its own name and every interface it implements.</summary>
        public ConcreteBinder BindAllInterfacesAndSelf<T>()
        {
            var binder = Add(typeof(T));
            binder.binding.Contracts.AddRange(typeof(T).GetInterfaces());
            return binder;
        }

        private ConcreteBinder Add(Type contract)
        {
            var binding = new Binding { Concrete = contract };
            binding.Contracts.Add(contract);
            bindings.Add(binding);
            return new ConcreteBinder(this, binding);
        }

        public FactoryBinder BindFactory<TValue, TFactory>() where TFactory : Factory<TValue>
        {
            return AddFactory(typeof(TFactory));
        }

        public FactoryBinder BindFactory<TParam1, TValue, TFactory>() where TFactory : Factory<TParam1, TValue>
        {
            return AddFactory(typeof(TFactory));
        }

        private FactoryBinder AddFactory(Type factoryType)
        {
            var factory = (FactoryBase)Activator.CreateInstance(factoryType);
            var binding = Add(factoryType).FromInstance(factory).AsSingle().binding;
            factory.container = this;
            factory.binding = binding;
            return new FactoryBinder(binding);
        }

        internal void BeginInstall()
        {
            pendingNonLazy = new List<Binding>();
        }

        internal void EndInstall()
        {
            var pending = pendingNonLazy;
            pendingNonLazy = null;
            foreach (var binding in pending)
            {
                Provide(binding);
            }
        }

        internal void MakeNonLazy(Binding binding)
        {
            if (pendingNonLazy != null)
            {
                pendingNonLazy.Add(binding);
            }
            else
            {
                Provide(binding);
            }
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T), null, false, new List<object>());
        }

        internal IEnumerable<object> ResolveOwn(Type contract)
        {
            return bindings.Where(b => b.Contracts.Contains(contract)).ToList().Select(Provide);
        }

        private Binding Find(Type contract, object id)
        {
            // Only lookups without an id match here, and the latest matching binding wins. In
            // Zenject, a binding made WithId is found by its id, and two bindings matching one
            // single resolve make it throw instead of picking the last.
            var binding = bindings.LastOrDefault(b => b.Contracts.Contains(contract) && id == null);
            return binding != null || parent == null ? binding : parent.Find(contract, id);
        }

        internal bool CanResolve(Type contract, object id)
        {
            return contract == typeof(DiContainer) || Find(contract, id) != null;
        }

        private object Resolve(Type contract, object id, bool optional, List<object> extras)
        {
            var extra = extras.FirstOrDefault(contract.IsInstanceOfType);
            if (extra != null)
            {
                extras.Remove(extra);
                return extra;
            }
            if (contract == typeof(DiContainer))
            {
                return this;
            }
            var binding = Find(contract, id);
            if (binding == null)
            {
                if (optional)
                {
                    return contract.IsValueType ? Activator.CreateInstance(contract) : null;
                }
                throw new ZenjectException("Unable to resolve '" + contract.Name + "'" + (id == null ? string.Empty : " with id '" + id + "'") + ".");
            }
            return bindings.Contains(binding) ? Provide(binding) : parent.ProvideFrom(binding);
        }

        private object ProvideFrom(Binding binding)
        {
            return bindings.Contains(binding) ? Provide(binding) : parent.ProvideFrom(binding);
        }

        private object Provide(Binding binding)
        {
            if (binding.HasInstance)
            {
                return binding.Instance;
            }
            if (binding.Single && instances.TryGetValue(binding, out var existing))
            {
                return existing;
            }
            if (binding.Single && singletons.TryGetValue(binding.Concrete, out existing))
            {
                instances[binding] = existing;
                return existing;
            }
            var value = binding.InHierarchy ? scene.GetRootGameObjects().Select(g => g.GetComponentInChildren(binding.Concrete, true)).First(c => c != null)
                : binding.OnNewGameObject ? NewComponent(binding.Concrete) : Instantiate(binding.Concrete, binding.Arguments);
            if (binding.Single)
            {
                instances[binding] = value;
                singletons[binding.Concrete] = value;
            }
            return value;
        }

        private object NewComponent(Type type)
        {
            var go = CreateEmptyGameObject(type.Name);
            go.SetActive(false);
            var component = go.AddComponent(type);
            Inject(component);
            go.SetActive(true);
            return component;
        }

        /// <summary>Makes a plain object with its constructor's arguments resolved, then injects it.</summary>
        public object Instantiate(Type type, params object[] arguments)
        {
            var extras = arguments.ToList();
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? constructors.FirstOrDefault(c => c.GetParameters().Length == 0);
            if (constructor == null)
            {
                throw new ZenjectException("No constructor to make '" + type.Name + "'.");
            }
            object instance;
            try
            {
                instance = constructor.Invoke(ResolveParameters(constructor, extras));
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            // Extra arguments that no constructor parameter or [Inject] member used are dropped
            // silently here. Zenject throws when arguments passed for injection go unused.
            Inject(instance, extras);
            return instance;
        }

        public T Instantiate<T>(params object[] arguments)
        {
            return (T)Instantiate(typeof(T), arguments);
        }

        public GameObject CreateEmptyGameObject(string name)
        {
            return new GameObject(name);
        }

        public T InstantiateComponent<T>(GameObject gameObject) where T : Component
        {
            var component = gameObject.AddComponent<T>();
            Inject(component);
            return component;
        }

        /// <summary>Clones the prefab and injects every behaviour in the clone before any of them awakes.</summary>
        public GameObject InstantiatePrefab(UnityEngine.Object prefab, params object[] arguments)
        {
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            var wasActive = source.activeSelf;
            source.SetActive(false);
            var clone = UnityEngine.Object.Instantiate(source);
            source.SetActive(wasActive);
            clone.name = source.name;
            foreach (var behaviour in clone.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour, arguments.ToList());
            }
            clone.SetActive(wasActive);
            return clone;
        }

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, params object[] arguments)
        {
            return InstantiatePrefab(prefab, arguments).GetComponentInChildren<T>(true);
        }

        public void Inject(object injectable)
        {
            Inject(injectable, new List<object>());
        }

        private void Inject(object injectable, List<object> extras)
        {
            var types = Hierarchy(injectable.GetType());
            foreach (var type in types)
            {
                foreach (var field in type.GetFields(Members))
                {
                    var inject = field.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                    {
                        field.SetValue(injectable, Resolve(field.FieldType, inject.Id, inject.Optional, extras));
                    }
                }
                foreach (var property in type.GetProperties(Members))
                {
                    var inject = property.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                    {
                        property.SetValue(injectable, Resolve(property.PropertyType, inject.Id, inject.Optional, extras));
                    }
                }
            }
            foreach (var method in types.SelectMany(t => t.GetMethods(Members)).Where(m => m.IsDefined(typeof(InjectAttribute))))
            {
                try
                {
                    method.Invoke(injectable, ResolveParameters(method, extras));
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }
            }
        }

        /// <summary>Whether every [Inject] member of the object can be resolved now.</summary>
        internal bool CanInject(object injectable)
        {
            var types = Hierarchy(injectable.GetType());
            var needed = types.SelectMany(t => t.GetFields(Members)).Select(f => Tuple.Create(f.FieldType, f.GetCustomAttribute<InjectAttribute>()))
                .Concat(types.SelectMany(t => t.GetProperties(Members)).Select(p => Tuple.Create(p.PropertyType, p.GetCustomAttribute<InjectAttribute>())))
                .Concat(types.SelectMany(t => t.GetMethods(Members)).Where(m => m.IsDefined(typeof(InjectAttribute)))
                    .SelectMany(m => m.GetParameters()).Select(p => Tuple.Create(p.ParameterType, p.GetCustomAttribute<InjectAttribute>() ?? new InjectAttribute())));
            return needed.All(n => n.Item2 == null || n.Item2.Optional || CanResolve(n.Item1, n.Item2.Id));
        }

        private static List<Type> Hierarchy(Type type)
        {
            var types = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                types.Insert(0, t);
            }
            return types;
        }

        private object[] ResolveParameters(MethodBase method, List<object> extras)
        {
            return method.GetParameters().Select(p =>
            {
                var inject = p.GetCustomAttribute<InjectAttribute>();
                return Resolve(p.ParameterType, inject?.Id, inject != null && inject.Optional, extras);
            }).ToArray();
        }
    }
}
