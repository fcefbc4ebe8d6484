// Stand-in for the host program's action block editor (ActionBlockEditor): the steps of a
// recorded action block and the delay after each, which the time delay editor sets.
using System;
using System.Collections.Generic;

namespace ActionBlockEditor
{
    public class ActionBlockEditor
    {
        private readonly List<uint> m_actionTimes = new List<uint>();

        /// <summary>Delay in milliseconds after each action of the block, in order.</summary>
        public List<uint> ActionTimes
        {
            get { return m_actionTimes; }
        }

        /// <summary>Gives every action the delay.</summary>
        public void SetActionTime(uint time)
        {
            List<int> all = new List<int>();
            for (int i = 0; i < m_actionTimes.Count; i++)
            {
                all.Add(i);
            }
            SetActionTime(time, new TimeModificationEventArgs(all));
        }

        /// <summary>Gives the actions named by args the delay; indices outside the block are skipped.</summary>
        public void SetActionTime(uint time, TimeModificationEventArgs args)
        {
            foreach (int index in args.ActionIndices)
            {
                if (index >= 0 && index < m_actionTimes.Count)
                {
                    m_actionTimes[index] = time;
                }
            }
        }
    }

    /// <summary>The actions of a block whose delay is edited.</summary>
    public class TimeModificationEventArgs : EventArgs
    {
        public TimeModificationEventArgs(IEnumerable<int> actionIndices)
        {
            ActionIndices = new List<int>(actionIndices).AsReadOnly();
        }

        public IList<int> ActionIndices { get; private set; }
    }
}
