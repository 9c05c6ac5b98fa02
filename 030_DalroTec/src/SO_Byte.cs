/*
 * Constants for converting sizes between bits, bytes, kilobytes and megabytes in binary units.
 */
using System;

namespace DalroTec;

public class SO_Byte
{
	public const Int32 BitsPerByte = 8;
	public const Int32 BytesPerKB  = 1024;
	public const Int32 KBsPerMB    = 1024;
	/// <summary>
	/// Derived from the two constants above: 1024 * 1024 = 1048576 bytes.
	/// </summary>
	public const Int32 BytesPerMB  = BytesPerKB * KBsPerMB;
}
