using UnityEngine;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Faster and more efficient alternative to List<T>.
    /// </summary>

    public class GameBetterList<T>
    {
        public int size = 0;

        /// <summary>
        /// Direct access to the buffer. Note that you should not use its 'Length' parameter, but instead use BetterList.size.
        /// </summary>

        public T[] buffer;

        [System.Diagnostics.DebuggerHidden]
        public T this[int i]
        {
            get { return buffer[i]; }
            set { buffer[i] = value; }
        }

        /// <summary>
        /// Clear the array by resetting its size to zero. Note that the memory is not actually released.
        /// </summary>

        public void Clear() { size = 0; }

        /// <summary>
        /// Add the specified item to the end of the list.
        /// </summary>

        public void Add(T item)
        {
            if (buffer == null || size == buffer.Length) AllocateMore();
            buffer[size++] = item;
        }

        /// <summary>
        /// Automatically allocate enough memory for 32 elements, or twice as much as we currently have.
        /// </summary>

        void AllocateMore()
        {
            T[] newList = (buffer != null) ? new T[Mathf.Max(buffer.Length << 1, 32)] : new T[32];
            if (buffer != null && size > 0) buffer.CopyTo(newList, 0);
            buffer = newList;
        }
    }
}
