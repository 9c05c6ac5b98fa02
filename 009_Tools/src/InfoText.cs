/*
 * Pairs a message string with a severity level, ranked from ITT_OFF at zero to ITT_TRACE.
 */
using System;
using Tools;

namespace Tools	
{
	/// <summary>
	/// Ein Infotext mit seinem Typ
	/// </summary>
	public class InfoText
	{
		public enum EInfoTextType {
			ITT_OFF = 0, 
			ITT_FATAL, 
			ITT_ERR, 
			ITT_WARN, 
			ITT_INFO, 
			ITT_DEBUG, 
			ITT_TRACE
		};

		public EInfoTextType Type;
		public string Text;

		public string GetText()
		{
			// Throws if Text is null, since Clone is called on it.
			return (String)this.Text.Clone();
		}

		public InfoText(EInfoTextType type, string str)
		{
			this.Type = type;
			this.Text = str;
		}
	}

}
