/*
 * Holds preconstructed T instances and hands them out in order through a cursor, so callers can
 * take objects each pass without allocating. Restart rewinds the cursor without resetting the
 * items, so reused objects keep whatever state their last user left.
 */
using System;
using System.Collections.Generic;

namespace AdvGame.Utils
{
    class LObjectPool<T> where T : new()
    {
        private int m_index = 0;
        private T[] m_items;

        public LObjectPool(int capacity)
        {
            m_items = new T[capacity];

            for (int i = 0; i < capacity; i++)
            {
                m_items[i] = new T();
            }
        }

        public T GetOne()
        {
            // Once every slot has been handed out, the array doubles, e.g. capacity 4 becomes 8.
            if (m_index >= m_items.Length)
            {
                ExtendCapacity();
            }

            return m_items[m_index++];
        }

        public IEnumerable<T> GetAll()
        {
            // Returns the whole backing array, including items not handed out since the last
            // Restart.
            return this.m_items;
        }

        public void Restart()
        {
            this.m_index = 0;
        }

        private void ExtendCapacity()
        {
            var newItems = new T[m_items.Length * 2];

            // The slot at the old length minus one is overwritten by the Array.Copy below, so
            // fresh objects remain only from the old length upward.
            for (int i = m_items.Length - 1; i < newItems.Length; i++)
            {
                newItems[i] = new T();
            }
            
            Array.Copy(m_items, newItems, m_items.Length);
            this.m_items = newItems;
        }

    }


}
