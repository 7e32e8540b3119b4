/*
 * Log categories nested in SLog; each passes itself to _Log, so every category is its own closed
 * generic type.
 */
namespace DorvaDex {
    public class SLog
    {

        public class Assets : _Log<Assets> { }
        public class Default : _Log<Default> { }
        public class Manager : _Log<Manager> { }
        public class Network : _Log<Network> { }
        public class SynInternal : _Log<SynInternal> { }
        public class Unity : _Log<Unity> { }
        public class Unknown : _Log<Unknown> { }


    }
}
