// Stand-in for FishNet's synchronized types (FishNet.Object.Synchronizing): the server's values are
// every seat's values here, so they only hold their data and raise OnChange on a change.
using System.Collections.Generic;

namespace FishNet.Object.Synchronizing
{
    public class SyncVar<T>
    {
        public delegate void OnChanged(T prev, T next, bool asServer);
        public event OnChanged OnChange;

        T _value;

        public SyncVar() { }
        public SyncVar(T value) { _value = value; }

        public T Value
        {
            get => _value;
            set
            {
                T prev = _value;
                _value = value;
                if (!EqualityComparer<T>.Default.Equals(prev, value)) OnChange?.Invoke(prev, value, true);
            }
        }

        public override string ToString() => _value?.ToString() ?? "";
    }

    public class SyncList<T> : List<T> { }

    public class SyncDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>Marks a value changed in place for sending; every seat already holds it here.</summary>
        public void Dirty(TKey key) { }
    }
}
