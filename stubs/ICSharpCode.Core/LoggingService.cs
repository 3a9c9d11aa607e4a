// Stand-in for ICSharpCode.Core's LoggingService, which no package registry here serves. It holds
// only the call that Zenrolor.Maths makes, and writes each message to standard error.
using System;

namespace ICSharpCode.Core
{
    public static class LoggingService<T>
    {
        public static void Error(object message)
        {
            Console.Error.WriteLine($"ERROR {typeof(T).Name}: {message}");
        }
    }
}
