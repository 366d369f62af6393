/*
 * Fires the matched handlers when the last keys pressed equal the configured sequence in order and
 * each gap between them is within 500 ms. Press adds a timestamped key, trims the queue to the
 * sequence length and then checks it. A match empties the queue, so counting starts over from the
 * next press; after a failed check the latest keys stay queued and the window slides on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Input.KeySequence
{
    /// <summary>
    /// Detects a sequence of keys pressed in order within a short interval.
    /// </summary>
    internal class KeySequenceDetector
    {
        #region ATTR.
        /// <summary>
        /// activation interval
        /// </summary>
        static readonly TimeSpan ActivationInterval = TimeSpan.FromMilliseconds(500.0);

        /// <summary>
        /// activation event
        /// </summary>
        private EventHandler<EventArgs>? matched;

        /// <summary>
        /// 输入队列
        /// </summary>
        private Queue<(Key, DateTime)> inputQueue = null!;

        private Key[] sequence;
        #endregion

        #region CONSTRCUTORS.
        public KeySequenceDetector(Key[] keys)
        {
            #region METHODS.

            inputQueue = new Queue<(Key, DateTime)>();
            sequence = keys;
            #endregion
        }
        #endregion

        #region PUBHELPERS.

        public void AddMatchedHandler(EventHandler<EventArgs> handler)
        {
            matched += handler;
        }

        public void RemoveMatchedHandler(EventHandler<EventArgs> handler)
        {
            matched -= handler;
        }

        public void Press(Key key)
        {
            #region METHODS.

            // Timestamps use the local clock at the moment of the call.
            inputQueue.Enqueue((key, DateTime.Now));

            TrimQueue();
            CheckMatch();
            #endregion
        }
        #endregion

        #region PRIVATES.
        private void TrimQueue()
        {
            #region METHODS.

            if (inputQueue.Count > sequence.Length)
            {
                // Only one entry is removed because Press adds one at a time, so the queue never
                // holds more than sequence.Length entries.
                inputQueue.Dequeue();
            }
            #endregion
        }

        private void CheckMatch()
        {
            #region METHODS.

            // Return if the count is not enough.
            if (inputQueue.Count != sequence.Length) return;

            // Convert into an array.
            var a = new (Key, DateTime)[sequence.Length];
            // Copies the queue oldest first without removing entries; the oldest goes to index 0.
            inputQueue.CopyTo(a, 0);


            // Each gap between adjacent keys must stay within the activation interval.
            for (int y = 0; y < a.Length - 1; y++)
            {
                var A = a[y + 1].Item2 - a[y].Item2;
                // Compares neighbouring keys only. For presses at 0, 300 and 900 ms, the 600 ms
                // second gap fails, although the first gap is fine.
                if (A > ActivationInterval) return;
            }

            for (int o = 0; o < sequence.Length; o++)
            {
                if (a[o].Item1 != sequence[o]) return;
            }

            inputQueue.Clear();
            matched?.Invoke(this, EventArgs.Empty);

            #endregion
        }
        #endregion
    }
}
