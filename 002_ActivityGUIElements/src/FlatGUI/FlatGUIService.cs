/*
 * Turns a ContentAlignment into text layout settings for the two WinForms text drawing routes:
 * TextFormatFlags for TextRenderer and a StringFormat for GDI+ Graphics.DrawString. It also offers
 * three predicates that report an alignment's vertical row. Each conversion first tests the row
 * (top, middle, bottom), then separately tests the column (left, center, right), and combines the
 * two results. No state is kept, so the methods can be called in any order.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
public static class FlatGUIService
 {
  #region Static Methods

  /// <summary>
  /// Starts from base flags that hide mnemonic underlines, skip clipping to the bounds and wrap at
  /// word breaks. It then adds one vertical flag and one horizontal flag. For example, MiddleRight
  /// yields the base flags | VerticalCenter | Right.
  /// </summary>
  public static TextFormatFlags CreateTextFormatFlags(ContentAlignment contentAlignmentToFormat)
  {
   TextFormatFlags textFormatFlags = TextFormatFlags.HidePrefix | TextFormatFlags.NoClipping | TextFormatFlags.WordBreak;

   if (contentAlignmentToFormat == ContentAlignment.TopLeft
    || contentAlignmentToFormat == ContentAlignment.TopCenter
    || contentAlignmentToFormat == ContentAlignment.TopRight)
    textFormatFlags |= TextFormatFlags.Top;
   else
    if (contentAlignmentToFormat == ContentAlignment.MiddleLeft
     || contentAlignmentToFormat == ContentAlignment.MiddleCenter
     || contentAlignmentToFormat == ContentAlignment.MiddleRight)
     textFormatFlags |= TextFormatFlags.VerticalCenter;
    else
     if (contentAlignmentToFormat == ContentAlignment.BottomLeft
      || contentAlignmentToFormat == ContentAlignment.BottomCenter
      || contentAlignmentToFormat == ContentAlignment.BottomRight)
      textFormatFlags |= TextFormatFlags.Bottom;

   // TextFormatFlags.Default is zero, so left columns leave the flags unchanged and rely on the
   // default left placement. A value that matches none of the nine members adds nothing here or
   // above, which renders as top-left.
   if (contentAlignmentToFormat == ContentAlignment.TopLeft
    || contentAlignmentToFormat == ContentAlignment.MiddleLeft
    || contentAlignmentToFormat == ContentAlignment.BottomLeft)
    textFormatFlags |= TextFormatFlags.Default;
   else
    if (contentAlignmentToFormat == ContentAlignment.TopCenter
     || contentAlignmentToFormat == ContentAlignment.MiddleCenter
     || contentAlignmentToFormat == ContentAlignment.BottomCenter)
     textFormatFlags |= TextFormatFlags.HorizontalCenter;
    else
     if (contentAlignmentToFormat == ContentAlignment.TopRight
     || contentAlignmentToFormat == ContentAlignment.MiddleRight
     || contentAlignmentToFormat == ContentAlignment.BottomRight)
      textFormatFlags |= TextFormatFlags.Right;


   return textFormatFlags;
  }
  /// <summary>
  /// Builds a StringFormat that hides hotkey underlines. LineAlignment takes the row and Alignment
  /// takes the column, with Near, Center and Far mapping to top/left, middle/center and
  /// bottom/right. The returned object is IDisposable and belongs to the caller.
  /// </summary>
  public static StringFormat CreateStringFormat(ContentAlignment contentAlignmentToFormat)
  {
   StringFormat stringFormat = new StringFormat() { HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide };
   // An unmatched value keeps the defaults of a new StringFormat, which are Near for both axes.
   if (contentAlignmentToFormat == ContentAlignment.TopLeft
    || contentAlignmentToFormat == ContentAlignment.TopCenter
    || contentAlignmentToFormat == ContentAlignment.TopRight)
    stringFormat.LineAlignment = StringAlignment.Near;
   else
    if (contentAlignmentToFormat == ContentAlignment.MiddleLeft
     || contentAlignmentToFormat == ContentAlignment.MiddleCenter
     || contentAlignmentToFormat == ContentAlignment.MiddleRight)
     stringFormat.LineAlignment = StringAlignment.Center;
    else
     if (contentAlignmentToFormat == ContentAlignment.BottomLeft
      || contentAlignmentToFormat == ContentAlignment.BottomCenter
      || contentAlignmentToFormat == ContentAlignment.BottomRight)
      stringFormat.LineAlignment = StringAlignment.Far;

   if (contentAlignmentToFormat == ContentAlignment.TopLeft
    || contentAlignmentToFormat == ContentAlignment.MiddleLeft
    || contentAlignmentToFormat == ContentAlignment.BottomLeft)
    stringFormat.Alignment = StringAlignment.Near;
   else
    if (contentAlignmentToFormat == ContentAlignment.TopCenter
     || contentAlignmentToFormat == ContentAlignment.MiddleCenter
     || contentAlignmentToFormat == ContentAlignment.BottomCenter)
     stringFormat.Alignment = StringAlignment.Center;
    else
     if (contentAlignmentToFormat == ContentAlignment.TopRight
     || contentAlignmentToFormat == ContentAlignment.MiddleRight
     || contentAlignmentToFormat == ContentAlignment.BottomRight)
      stringFormat.Alignment = StringAlignment.Far;


   return stringFormat;
  }

  /// <summary>
  /// Each of the three row predicates returns true only for its three members, so any other value,
  /// including combined flags, gives false.
  /// </summary>
  public static bool IsAlignmentToTop(ContentAlignment contentAlignmentToCheck)
  {
   return contentAlignmentToCheck == ContentAlignment.TopLeft
   || contentAlignmentToCheck == ContentAlignment.TopCenter
   || contentAlignmentToCheck == ContentAlignment.TopRight;
  }
  public static bool IsAlignmentToVerticalCenter(ContentAlignment contentAlignmentToCheck)
  {
   return contentAlignmentToCheck == ContentAlignment.MiddleLeft
  || contentAlignmentToCheck == ContentAlignment.MiddleCenter
  || contentAlignmentToCheck == ContentAlignment.MiddleRight;
  }
  public static bool IsAlignmentToBottom(ContentAlignment contentAlignmentToCheck)
  {
   return contentAlignmentToCheck == ContentAlignment.BottomLeft
  || contentAlignmentToCheck == ContentAlignment.BottomCenter
  || contentAlignmentToCheck == ContentAlignment.BottomRight;
  }
  #endregion Static Methods
 }
}
