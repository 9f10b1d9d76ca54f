/*
 * Choices when an implementation is registered twice: keep one, keep several, or fail.
 */
namespace FolderMonitor.Engine.Infrastructure.Composition
{
    public enum DuplicateImplementationActions
    {
        RegisterSingle,
        RegisterMultiple,
        Fail,
    }
}
