using System;

namespace Assets.Scripts.ExtensionMethods
{
    public static class EventHandlerExtensions
    {
        /// <summary>
        /// Raises the event with the sender and args; does nothing when no one listens.
        /// </summary>
        public static void SafeRaise<T>(this EventHandler<T> handler, object sender, T args)
        {
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Raises the event with the sender alone and empty args.
        /// </summary>
        public static void SafeRaise(this EventHandler handler, object sender)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }
}
