/*
 * Subscribes to a fixed set of message types on the messenger hub when constructed, and writes a
 * Debug log line for each message delivered, naming the runtime type of its content. It exists
 * only for tracing what travels over the bus and changes no state.
 */
using System;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models.Messages;
using NLog;

namespace FolderMonitor.Engine.Infrastructure.Cfg
{
    public class MessageLogger : IMessageLogger
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public MessageLogger(ITinyMessengerHub messengerHub)
        {
            messengerHub.Subscribe<GenericTinyMessage<ConfigurationChangedMessage>>(Log);
            messengerHub.Subscribe<GenericTinyMessage<FilesFoundMessage>>(Log);
            messengerHub.Subscribe<GenericTinyMessage<FilesNeedUploadingMessage>>(Log);
            messengerHub.Subscribe<GenericTinyMessage<FileUploadStatusMessage>>(Log);
            messengerHub.Subscribe<GenericTinyMessage<FolderStatusChangedMessage>>(Log);
            messengerHub.Subscribe<GenericTinyMessage<RuleStatusChangedMessage>>(Log);
            messengerHub.Subscribe<GenericTinyMessage<UserLoggedInMessage>>(Log);
            messengerHub.Subscribe<GenericTinyMessage<UserLoggedOutMessage>>(Log);
        }

        private void Log<T>(GenericTinyMessage<T> message)
        {
            // Uses the content's runtime type rather than T, so a derived content type is logged
            // under its own name.
            var type = message.Content.GetType().FullName;
            Logger.Debug("Message has been sent onto a service bus: " + type);
        }
    }
}
