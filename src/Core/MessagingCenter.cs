using System;

namespace cyriLia.Certificati.Core
{
    /// <summary>
    /// Publishes a message sent by a sender, with its argument, to the application log.
    /// </summary>
    public static class MessagingCenter
    {
        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            Console.WriteLine("[{0}] {1}: {2}", message, sender == null ? "" : sender.GetType().Name, args);
        }
    }
}
