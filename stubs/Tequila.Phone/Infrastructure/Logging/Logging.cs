// Stand-in for the Tequila library's logging (Tequila.Phone.Infrastructure.Logging): only the members
// the project calls. Warnings and errors go to the standard error stream; lower levels are dropped.
namespace Tequila.Phone.Infrastructure.Logging
{
    public enum Level
    {
        Debug,
        Info,
        Warning,
        Error
    }

    public interface ILogger
    {
        void Write(Level level, global::System.Exception exception);

        void Write(Level level, string message);

        void Write(Level level, string format, params object[] args);
    }

    public interface ILoggerFactory
    {
        ILogger Get(global::System.Type type);
    }

    /// <summary>An object that takes a logger (the bootstrapper gives one to each it resolves).</summary>
    public interface ILoggerHost
    {
        ILogger Logger { get; set; }
    }

    public class DefaultLoggerFactory : ILoggerFactory
    {
        public ILogger Get(global::System.Type type)
        {
            return new ConsoleLogger(type);
        }

        private sealed class ConsoleLogger : ILogger
        {
            private readonly global::System.Type _type;

            public ConsoleLogger(global::System.Type type)
            {
                _type = type;
            }

            public void Write(Level level, global::System.Exception exception)
            {
                Write(level, "{0}: {1}", exception.GetType().Name, exception.Message);
            }

            public void Write(Level level, string message)
            {
                Write(level, "{0}", message);
            }

            public void Write(Level level, string format, params object[] args)
            {
                if (level < Level.Warning)
                {
                    return;
                }

                try
                {
                    global::System.Console.Error.WriteLine("[{0}] {1}: {2}", level, _type == null ? null : _type.Name,
                        args == null || args.Length == 0 ? format : string.Format(format, args));
                }
                catch (global::System.Exception)
                {
                    // A logger never throws.
                }
            }
        }
    }
}
