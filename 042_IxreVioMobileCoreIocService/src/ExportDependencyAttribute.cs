using System;

namespace IxreVio.MobileCore.IocService
{
	/// <summary>
	/// Lifetime a class marked with <see cref="ExportDependencyAttribute"/> is meant to have.
	/// </summary>
	public enum DependencyScope
	{
		Transient,
		Singleton
	}

	/// <summary>
	/// Marks a class as the implementation of a service interface with its lifetime; the
	/// registration itself is done in the DependencyInitializers.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ExportDependencyAttribute : Attribute
	{
		public ExportDependencyAttribute(Type serviceType, DependencyScope scope, bool isEnabled)
		{
		}
	}
}
