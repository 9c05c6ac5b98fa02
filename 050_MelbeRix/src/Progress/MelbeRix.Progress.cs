using System;

namespace MelbeRix.Progress
{
  /// <summary>
  /// Message mode of composite progress waitMessage. 
  /// </summary>
  public enum WaitMessageMode
  {
    /// <summary>
    /// For nested progress: append all wait messages of subprogress to wait message of this
    /// </summary>
    AppendWaitMessageOfSubProgress,

    /// <summary>
    /// For nested progress: use only wait messages of subprogress
    /// </summary>
    OnlyWaitMessageOfSubProgress,

    /// <summary>
    /// For nested progress: use a wait messages of this progress and not of subprogress
    /// </summary>
    OnlyWaitMessageOfThisProgress
  }

  /// <summary>
  /// Message mode of composite progress general messages. E.g. next step message.
  /// <para>General message behaves like a finisher.</para>
  /// </summary>
  public enum GeneralMessageMode
  {
    /// <summary>
    /// For nested progress: use messages of the last completed subprogress
    /// </summary>
    MessagesOfLastSubprogress,

    /// <summary>
    /// For nested progress: use a messages of this progress and not of subprogress
    /// </summary>
    OnlyMessagesOfThisProgress
  }
}
