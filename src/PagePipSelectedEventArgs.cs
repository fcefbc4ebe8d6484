/*
 * Carries the selected pip number, fixed at construction and read-only afterward, to
 * PagePips.SelectedChanged handlers.
 */
using System;

namespace Zalvazo.Branding.Mainstream
{
   public class PagePipSelectedEventArgs : EventArgs
   {
      #region Private Member Variables
      private UInt32 m_selected;
      #endregion

      public PagePipSelectedEventArgs(UInt32 selected)
      {
         this.m_selected = selected;
      }

      public UInt32 Selected
      {
         get
         {
            return m_selected;
         }
      }
   }
}
