/*
 * Reuses objects of one type through a stack: Get pops a stored object, or calls the factory when
 * the stack is empty, and Push runs the optional reset delegate before storing an object.
 */
using System;
using System.Collections.Generic;

namespace Zalvevex.Http
{
    public class ObjectPool<T>
    {
        private Func<T> _factoryMethod;
        private Action<T> _resetMethod;
        private Stack<T> _pool;

        public ObjectPool(Func<T> factoryMethod, Action<T> resetMethod = null)
        {
            _factoryMethod = factoryMethod;
            _resetMethod = resetMethod;

            // create a stack to hold our pool
            _pool = new Stack<T>();
        }

        public T Get()
        {
            // The most recently pushed object comes out first.
            return _pool.Count == 0 ? _factoryMethod() : _pool.Pop();
        }

        public void Push(T obj)
        {
            // reset the object if we have a reset method
            if (_resetMethod != null)
                _resetMethod(obj);

            _pool.Push(obj);
        }

        public void Prewarm(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Prewarmed objects bypass the reset delegate, and a count of zero or less adds
                // nothing.
                _pool.Push(_factoryMethod());
            }
        }
    }
}
