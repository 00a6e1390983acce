// Stand-in for LogFactory of the maker's framework assembly Brarovo.Framework.Common: hands on to log4net.
using System;
using log4net;

namespace Brarovo.Framework.Common
{
    public sealed class LogFactory
    {
        public static LogFactory Instance { get; } = new LogFactory();

        public ILog GetLogger(Type type) => LogManager.GetLogger(type);
    }
}
