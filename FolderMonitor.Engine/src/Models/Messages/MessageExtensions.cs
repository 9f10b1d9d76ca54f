using FolderMonitor.Engine.Infrastructure.Composition;

namespace FolderMonitor.Engine.Models.Messages
{
    public static class MessageExtensions
    {
        /// <summary>
        /// Wraps the content in the message type the hub delivers.
        /// </summary>
        public static GenericTinyMessage<T> ToMessage<T>(this T content, object sender)
        {
            return new GenericTinyMessage<T>(sender, content);
        }
    }
}
