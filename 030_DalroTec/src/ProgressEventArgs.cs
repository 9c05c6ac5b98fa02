using System;

namespace DalroTec {
   /// <summary>
   /// EventArgs to encapsulate exchange of progress information and data.
   /// </summary>
   public class ProgressEventArgs : EventArgs {
      /// <summary>
      /// Type of data or information presented by this event
      /// </summary>
      public readonly eProgress Type;
      /// <summary>
      /// Value associated with the type of progress operation.  This value can take on different meanings and scopes and at the very least is fully integral. Depending on
      /// context it can be a modified value (mods/sec) or a modifier value (like 102/3542)
      /// </summary>
      public readonly int Value;
      /// <summary>
      /// If true the visual view would tend to benefit from an immediate refresh, indicating that the value is to be considered important
      /// </summary>
      public readonly bool RefreshSuggested;

      /// <summary>
      /// Progress EventArgs constructor
      /// </summary>
      /// <param name="type">Type of progress event</param>
      /// <param name="value">Value of progress event</param>
      /// <param name="refreshSuggested">Whether a refresh has been suggested</param>
      public ProgressEventArgs(eProgress type, int value, bool refreshSuggested) {
         // All three fields are readonly and set only in this constructor, so an instance cannot
         // change once created. Value has no fixed unit; its meaning depends on Type, such as a
         // rate or a count out of a total.
         this.Type = type;
         this.Value = value;
         this.RefreshSuggested = refreshSuggested;
      }
      /// <summary>
      /// Progress EventArgs constructor (uses refreshSuggested = false)
      /// </summary>
      /// <param name="type">Type of progress event</param>
      /// <param name="value">Value of progress event</param>
      public ProgressEventArgs(eProgress type, int value) : this(type, value, false) {
      }
   }
}
