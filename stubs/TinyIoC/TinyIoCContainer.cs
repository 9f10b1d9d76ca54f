// A small replacement for the vendored TinyIoC container (no package registry serves it), written
// from how this code uses it: Register / AsSingleton / AsMultiInstance, AutoRegister of an
// assembly's interfaces, and Resolve with constructor injection and named parameter overloads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace FolderMonitor.Engine.Infrastructure.Composition
{
	/// <summary>
	///     Constructor parameter values by parameter name, for the object being resolved (not for
	///     its dependencies).
	/// </summary>
	public sealed class NamedParameterOverloads : Dictionary<string, object>
	{
	}

	/// <summary>
	///     A small dependency injection container. Registrations may be made and resolved from
	///     several threads; a singleton is created once.
	/// </summary>
	public sealed class TinyIoCContainer
	{
		private readonly object _lock = new object();
		private readonly Dictionary<Type, RegisterOptions> _registrations = new Dictionary<Type, RegisterOptions>();

		/// <summary>
		///     A registration: the type that is constructed and whether one instance is shared.
		/// </summary>
		public sealed class RegisterOptions
		{
			internal readonly Type ImplementationType;
			internal readonly object InstanceLock = new object();
			internal volatile bool Singleton;
			internal object Instance;
			internal bool Creating;

			internal RegisterOptions(Type implementationType, bool singleton)
			{
				ImplementationType = implementationType;
				Singleton = singleton;
			}

			/// <summary>Every resolve returns the same instance, created on the first resolve.</summary>
			public RegisterOptions AsSingleton()
			{
				Singleton = true;
				return this;
			}

			/// <summary>Every resolve constructs a new instance.</summary>
			public RegisterOptions AsMultiInstance()
			{
				Singleton = false;
				return this;
			}
		}

		/// <summary>
		///     Registers a concrete type as itself; multi-instance unless changed.
		/// </summary>
		public RegisterOptions Register<TRegister>() where TRegister : class
		{
			return Add(typeof(TRegister), typeof(TRegister), false);
		}

		/// <summary>
		///     Registers an implementation for a type; a singleton unless changed.
		/// </summary>
		public RegisterOptions Register<TRegister, TImplementation>()
			where TRegister : class
			where TImplementation : class, TRegister
		{
			return Add(typeof(TRegister), typeof(TImplementation), true);
		}

		/// <summary>
		///     Registers every interface declared in the assemblies that a concrete class of those
		///     assemblies implements, as a singleton of that class. With several implementations only
		///     the first is registered (<see cref="DuplicateImplementationActions.RegisterSingle" />).
		///     Existing registrations are kept; later explicit registrations replace these.
		/// </summary>
		public void AutoRegister(IEnumerable<Assembly> assemblies)
		{
			var types = assemblies.SelectMany(LoadableTypes).Where(t => (t.FullName ?? t.Name).IndexOf('<') < 0
				&& !t.IsDefined(typeof(CompilerGeneratedAttribute), false) && !t.IsGenericTypeDefinition).ToList();
			var classes = types.Where(t => t.IsClass && !t.IsAbstract && t.GetConstructors().Length > 0).ToList();
			lock (_lock)
			{
				foreach (var contract in types.Where(t => t.IsInterface))
				{
					var implementation = classes.FirstOrDefault(c => Implements(contract, c));
					if (implementation != null && !_registrations.ContainsKey(contract))
						_registrations[contract] = new RegisterOptions(implementation, true);
				}
			}
		}

		/// <summary>
		///     Resolves a type: its registration, or else a new instance of a concrete class.
		/// </summary>
		/// <exception cref="InvalidOperationException">The type cannot be resolved.</exception>
		public T Resolve<T>()
		{
			return (T)Resolve(typeof(T), null);
		}

		/// <summary>
		///     Resolves a type, passing the named values to the constructor parameters of that name.
		/// </summary>
		/// <exception cref="InvalidOperationException">The type cannot be resolved.</exception>
		public T Resolve<T>(NamedParameterOverloads parameters)
		{
			return (T)Resolve(typeof(T), parameters);
		}

		private RegisterOptions Add(Type contract, Type implementation, bool singleton)
		{
			if (implementation.IsAbstract || implementation.IsInterface)
				throw new ArgumentException("Cannot register " + contract.FullName + ": " + implementation.FullName + " is not a concrete class.");
			var options = new RegisterOptions(implementation, singleton);
			lock (_lock)
				_registrations[contract] = options;
			return options;
		}

		private RegisterOptions Find(Type type)
		{
			lock (_lock)
			{
				RegisterOptions options;
				return _registrations.TryGetValue(type, out options) ? options : null;
			}
		}

		private object Resolve(Type type, NamedParameterOverloads parameters)
		{
			var options = Find(type);
			if (options == null)
			{
				if (!IsConstructible(type))
					throw new InvalidOperationException("Unable to resolve " + type.FullName + ": it is not registered and is not a concrete class.");
				return Construct(type, parameters);
			}
			if (!options.Singleton)
				return Construct(options.ImplementationType, parameters);

			lock (options.InstanceLock)
			{
				if (options.Instance == null)
				{
					if (options.Creating)
						throw new InvalidOperationException("Unable to resolve " + type.FullName + ": circular dependency.");
					options.Creating = true;
					try
					{
						options.Instance = Construct(options.ImplementationType, parameters);
					}
					finally
					{
						options.Creating = false;
					}
				}
				return options.Instance;
			}
		}

		/// <summary>
		///     Uses the public constructor with the most parameters that can all be supplied.
		/// </summary>
		private object Construct(Type type, NamedParameterOverloads parameters)
		{
			var visiting = new HashSet<Type> {type};
			foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
			{
				var constructorParameters = constructor.GetParameters();
				if (!constructorParameters.All(p => IsNamed(p, parameters) || CanResolve(p.ParameterType, visiting) || p.HasDefaultValue))
					continue;

				var arguments = constructorParameters.Select(p => IsNamed(p, parameters) ? parameters[p.Name]
					: CanResolve(p.ParameterType, visiting) ? Resolve(p.ParameterType, null) : p.DefaultValue).ToArray();
				try
				{
					return constructor.Invoke(arguments);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
			}
			throw new InvalidOperationException("Unable to resolve " + type.FullName + ": no public constructor has parameters that can all be supplied.");
		}

		private static bool IsNamed(ParameterInfo parameter, NamedParameterOverloads parameters)
		{
			object value;
			if (parameters == null || !parameters.TryGetValue(parameter.Name, out value))
				return false;
			var type = parameter.ParameterType;
			return value == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null : type.IsInstanceOfType(value);
		}

		private bool CanResolve(Type type, HashSet<Type> visiting)
		{
			if (Find(type) != null)
				return true;
			if (!IsConstructible(type) || !visiting.Add(type))
				return false;
			try
			{
				return type.GetConstructors().Any(c => c.GetParameters().All(p => CanResolve(p.ParameterType, visiting) || p.HasDefaultValue));
			}
			finally
			{
				visiting.Remove(type);
			}
		}

		private static bool IsConstructible(Type type)
		{
			return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type != typeof(string)
				&& !type.IsArray && !typeof(Delegate).IsAssignableFrom(type);
		}

		private static bool Implements(Type contract, Type type)
		{
			try
			{
				return contract.IsAssignableFrom(type);
			}
			catch (TypeLoadException)
			{
				return false;
			}
		}

		private static IEnumerable<Type> LoadableTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}
	}
}
