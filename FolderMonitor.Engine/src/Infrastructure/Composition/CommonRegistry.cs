/*
 * Registers the executing assembly's types with the given container through TinyIoC
 * auto-registration.
 */
using System.Reflection;

namespace FolderMonitor.Engine.Infrastructure.Composition
{
	public static class CommonRegistry
	{
		public static void RegisterBasics(TinyIoCContainer container)
		{
			container.AutoRegister(new Assembly[] {Assembly.GetExecutingAssembly()});
		}
	}
}
