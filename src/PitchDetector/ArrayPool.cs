/*
 * Keeps reusable float arrays in static stacks, with one stack for each array length. Take hands
 * out a zeroed array of exactly the requested length, either reused or newly allocated. PutBack
 * returns an array to the stack for its length. Access to the shared dictionary is serialized by
 * one lock, so both calls can run on different threads.
 */
using System;
using System.Collections.Generic;


namespace PitchDetector {
    public class ArrayPool {
        static Dictionary<int, Stack<float[]>> freeList = new Dictionary<int, Stack<float[]>>();
        static readonly object listAccessLock = new object ();

        /// <summary>
        /// Only an array whose length is exactly n is reused. If no stack exists for n, or its
        /// stack is empty, a new array is allocated.
        /// </summary>
        public static float[] Take(int n)
        {
            float[] data = null;
                       
            lock (ArrayPool.listAccessLock)
            {
                if (ArrayPool.freeList.ContainsKey (n)) {
                    var st = ArrayPool.freeList [n];
                    if(st.Count>0)
                        data = st.Pop ();
                }
            }
            // The clear runs outside the lock because the popped array now belongs to this caller
            // alone.
            if(data==null)
                data = new float[n];

            else //this is needed because the pool could return a non-empty array
                Array.Clear (data, 0, data.Length);

            return data;
        }

        /// <summary>
        /// Null is ignored. The first array of a new length creates that length's stack. The pool
        /// has no size limit, so each returned array stays held until it is taken again.
        /// </summary>
        public static void PutBack(float[] arr)
        {
            if (arr == null)
                return;
            lock (ArrayPool.listAccessLock)
            {
                if (!ArrayPool.freeList.ContainsKey(arr.Length))
                    ArrayPool.freeList [arr.Length] = new Stack<float[]> ();
                ArrayPool.freeList [arr.Length].Push (arr);
            }
        }
    }
}
