/*
 * Keeps a panel of CommandViewer controls, one per command GUID, in either insertion order or
 * alphabetical order by command name. Adding wraps a CommandData in a viewer and turns away GUIDs
 * already shown. When sorting is on, a name-keyed SortedDictionary mirrors the panel so that each
 * new viewer is inserted at its sorted index. Removal and Clear keep the panel and the dictionary
 * in step and dispose the viewers they drop. Enumeration yields the CommandData objects from a
 * snapshot of the panel taken when enumeration starts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using Zalvazo.GroupedCommands;
using Pr0fileEditorForms;

using System.Collections;

namespace Zalvazo.Branding.Mainstream
{
	/// <summary>
	/// Interaction logic for CommandList.xaml
	/// </summary>
	public partial class CommandList : UserControl, IEnumerable, IDisposable
	{
        /// <summary>
        /// Enumerates a copy of the commands taken at construction, so adding or removing viewers
        /// afterwards doesn't change what a running enumeration returns. Every child of the
        /// collection must be a CommandViewer, or the cast in the loop throws.
        /// </summary>
        class MyEnumerator : IEnumerator
        {
            public List<CommandData> List { get; set; }

            /// <summary>
            /// Starts before the first element, so MoveNext must be called once before Current is
            /// read.
            /// </summary>
            int position = -1;

            public MyEnumerator(UIElementCollection list)
            {
                List = new List<CommandData>();
                foreach (CommandViewer view in list)
                {
                    List.Add(view.Command);  
                }
            }

            public object Current
            {
                get
                {
                    try
                    {
                        return List[position];
                    }
                    catch (IndexOutOfRangeException)
                    {
                        throw new InvalidOperationException();
                    }
                }
            }

            /// <summary>
            /// Advances, then reports whether the new position is inside the snapshot. With three
            /// commands it returns true three times, then false.
            /// </summary>
            public bool MoveNext()
            {
                position++;
                return (position < List.Count);
            }

            public void Reset()
            {
                position = -1;
            }
        }


        #region Public interface
		public CommandList()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Write-only. Setting true rebuilds the order at once through Sort. Setting false keeps
        /// the current order and only makes later adds append at the end.
        /// </summary>
        public bool AlphabeticallySorted
        {
            set
            {
                m_sortAlphabetically = value;
                if (m_sortAlphabetically == true)
                {
                    Sort();
                }
            }
        }
		/// <summary>
		/// Wraps the command in a new viewer. The viewer is disposed here when the list refuses it,
		/// since nothing else holds it.
		/// </summary>
		public void Add(CommandData command)
		{
			// Allocate
			CommandViewer newView = new CommandViewer();
			newView.Command = command;


			// If we failed to add the command it is useless and needs disposing.
            if (Add(newView) == false)
            {
                newView.Dispose();
            }
		}
        /// <summary>
        /// Returns false without touching the panel when a viewer for the same command GUID is
        /// already present, so each GUID appears at most once.
        /// </summary>
        public bool Add(CommandViewer viewer)
        {
            // Check for redundant adding.
            if (ContainsCommand(viewer.Command.Command.Guid) == true)
            {
                // Command already exists in the list
                return false;
            }

            if (m_sortAlphabetically == true)
            {
                // Have to sort then update the order by moving the commands.
                m_sorted.Add(GetUniqueName(viewer.Command.Command.Name), viewer);

                // The new viewer's position among the dictionary's values, which are ordered by
                // key, is its index in the panel. This holds only while the panel order matches
                // the dictionary. Example: with keys Alpha and Gamma present, adding Beta gives i
                // = 1, so Beta goes between them.
                int i = 0;
                // Add the item first, this must be done before accessing identical indices.
                foreach (CommandViewer element in m_sorted.Values)
                {
                    // We found the new command.
                    if (element == viewer)
                    {
                        break;
                    }
                    i++;
                }
                // New view is at the corresponding alphabetical index, so insert it as such.
                w_commands.Children.Insert(i, viewer);
            }
            else
            {
                // Unsorted adds go to the end and are not entered in the dictionary. Sort picks
                // them up if sorting is switched on later.
                w_commands.Children.Add(viewer);
            }

            return true;
        }
        public bool ContainsCommand(Guid commandGuid)
        {
            return (GetCommand(commandGuid) != null);
        }
        /// <summary>
        /// Returns the command of the first viewer whose GUID matches, or null when none does.
        /// ContainsCommand and Remove by GUID both rely on this.
        /// </summary>
        public CommandData GetCommand(Guid commandGuid)
        {
            CommandData retCommand = null;
            // Search! SLOW
            foreach (CommandViewer viewerElement in w_commands.Children)
            {
                if (viewerElement.Command.Command.Guid == commandGuid)
                {
                    retCommand = viewerElement.Command;
                    break;
                }
            }

            return retCommand;
        }
        public void Remove(Guid commandGuid)
        {
            CommandData toRemove = GetCommand(commandGuid);
            if (toRemove == null)
            {
                return;
            }

            Remove(toRemove);
        }
        /// <summary>
        /// Matches by reference, not by GUID, in both the panel and the dictionary, and drops the
        /// entry from each one independently. The viewer and the command are both disposed
        /// afterwards.
        /// </summary>
        public void Remove(CommandData data)
        {
            CommandViewer toRemove = null;
            // Search! SLOW
            foreach (CommandViewer viewerElement in w_commands.Children)
            {
                if (viewerElement.Command == data)
                {
                    toRemove = viewerElement;
                    break;
                }
            }

            if (toRemove != null)
            {
                w_commands.Children.Remove(toRemove);
            }

            // Remove the sorted command.
            string toRemoveKey = null;
            foreach (KeyValuePair<string, CommandViewer> element in m_sorted)
            {
                if (element.Value.Command == data)
                {
                    toRemoveKey = element.Key;
                    break;
                }
            }
            
            if (toRemoveKey != null)
            {
                m_sorted.Remove(toRemoveKey);
            }

            if (toRemove != null)
            {
                toRemove.Dispose();
            }
            // The command itself is disposed even when no viewer held it.
            data.Dispose();
        }

        /// <summary>
        /// Disposing empties the list and disposes every viewer it held.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }
		/// <summary>
		/// Viewers are disposed before they are detached from the panel. The dictionary is cleared
		/// too, so a later sorted add starts from an empty order.
		/// </summary>
		public void Clear()
		{
            foreach (var child in w_commands.Children)
            {
                ((CommandViewer)child).Dispose();
            }
			w_commands.Children.Clear();
            m_sorted.Clear();
		}

        #endregion

        #region IEnumerable interface
        public System.Collections.IEnumerator GetEnumerator()
        {
            return new MyEnumerator(w_commands.Children);
        }
        #endregion

        #region Sorted command list
        /// <summary>
        /// Rebuilds the dictionary from the current panel contents, then refills the panel in key
        /// order. Duplicate names get distinct keys from GetUniqueName, so no viewer is lost. For
        /// two commands named Copy the keys are "Copy" and "Copy ", and the one that came first in
        /// the panel sorts first.
        /// </summary>
        private void Sort()
        {
            m_sorted.Clear();
            // Add all existing items
            foreach (CommandViewer view in w_commands.Children)
            {
                m_sorted.Add(GetUniqueName(view.Command.Command.Name), view);
            }

            // Clear existing, we'll repopulated shortly.
            w_commands.Children.Clear();

            // Repopularte and in the correct order.
            foreach (KeyValuePair<string, CommandViewer> element in m_sorted)
            {
                w_commands.Children.Add(element.Value);
            }
        }
        /// <summary>
        /// Appends spaces until the name is not yet a key, so duplicate names sort next to each
        /// other in arrival order. It gives up and returns null once the name passes 255
        /// characters.
        /// </summary>
        private string GetUniqueName(string name)
        {
            while (m_sorted.ContainsKey(name) == true)
            {
                name += " ";
                // This really shouldn't be the case!
                if (name.Length > 255)
                {
                    return null;
                }
            }

            return name;
        }
        #endregion

        /// <summary>
        /// Name-keyed mirror of the panel order. It is filled only by adds made while sorting is
        /// on, or by Sort.
        /// </summary>
        private SortedDictionary<string, CommandViewer> m_sorted = new SortedDictionary<string, CommandViewer>();
        bool m_sortAlphabetically;
	}
}
