/**
\file DesignNotes.cs
\brief Design notes regarding RalsaVia

\class RalsaVia::DesignNotes
\brief Design notes regarding the RalsaVia class library
\details

<p>
The RalsaVia project includes some GUI controls, which all
derive from Microsoft Windows Forms base classes.  Most notably,
RalsaVia includes a FilteringTextBox class and others inheriting
from it: FolderPathTextBox and IntegralTextBox.</p>

<p>
The CheckBoxWithFocusCues class adds a focus cue to the
default checkbox.</p>

<p>
InputDialog derives from CaptionDialog and prompts the user for a single line of text
through a FilteringTextBox with standard Ok + Cancel buttons; the input may additionally
be checked against a regular expression.</p>

<p>
 The editing controls, such as FilteringTextBox, FolderPathTextBox, and IntegralTextBox,
 use the SO_Text.TextFilter class to include or exclude characters in the Text
 submitted by the user or the application using the class.  For example, to limit a
 FilteringTextBox display and input to characters "1" and "s":<br> 

<blockquote><code>RalsaVia.FilteringTextBox box = new RalsaVia.FilteringTextBox();<br>
box.SetFilter(new SO_Text.TextFilter("1s"), true);<br></code>
</blockquote></p>

<p>
To the other side, to get characters from input other than "1" and "s":<br>
<blockquote><code>RalsaVia.FilteringTextBox box = new RalsaVia.FilteringTextBox();<br>
box.SetFilter(new SO_Text.TextFilter("1s"), false);<br></code>
</blockquote></p>

<p>
FolderPathTextBox warns when the folder entered does not exist.  IntegralTextBox limits
input to decimal digits.  For example, to limit an IntegralTextBox
to numbers between 1 and 9 inclusive:<br>
<blockquote><code>RalsaVia.IntegralTextBox box = new RalsaVia.IntegralTextBox();<br>
box.MinimumValue = 1;<br>
box.MaximumValue = 9;<br></code></blockquote>
</p>
*/
