using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DalroTec {
   /// <summary>
   /// Implements a bytearray for manipulation in .NET that is
   /// not restricted in any way and can be adds, removed, married together and otherwise
   /// pushed acaross the wire, converted to a string, etc.
   /// </summary>
   public class SO_ByteArray {
      /// <summary>
      /// Starts empty, so every constructor that skips a null or zero input leaves an empty array
      /// rather than throwing.
      /// </summary>
      protected List<byte> myBytes = new List<byte>();
      /// <summary>
      /// Default bytearray constructor
      /// </summary>
      public SO_ByteArray() {
      }
      /// <summary>
      /// Creates a bytearray of a given size filled with 0's
      /// </summary>
      /// <param name="capacity">Desired byte capacity</param>
      public SO_ByteArray(int capacity) {
         // Count equals capacity afterwards, not just the reserved space. Zero or a negative value
         // gives an empty array.
         for(int i = 0; i <  capacity; i++) {
            myBytes.Add(0);
         }
      }
      /// <summary>
      /// Creates a bytearray with the initial data from another bytearray
      /// </summary>
      /// <param name="definitionBytes">Byte array of initial data</param>
      public SO_ByteArray(byte[] definitionBytes) {
         if(definitionBytes != null) {
            this.Add(definitionBytes);
         }
      }
      /// <summary>
      /// Creates a bytearray with the initial data from another bytearray in a client-specified order.
      /// </summary>
      /// <param name="definitionBytes">Byte array of initial data</param>
      /// <param name="isReversed">If true the data is populated from a reversed order</param>
      public SO_ByteArray(byte[] definitionBytes, bool isReversed) {
         if(definitionBytes != null) {
            this.Add(definitionBytes, isReversed);
         }
      }
      /// <summary>
      /// Creates a bytearray with the initial data from another bytearray in a client-specified order, beginning with an offset
      /// and for a defined length.
      /// </summary>
      /// <param name="definitionBytes">Byte array of initial data</param>
      /// <param name="indexToStartAt">Where to start the process from</param>
      /// <param name="numBytes">How many values to incorporate</param>
      /// <param name="isReversed">If true the data is populated from a reversed order</param>
      public SO_ByteArray(byte[] definitionBytes, int indexToStartAt, int numBytes, bool isReversed) {
         if(definitionBytes != null) {
            this.Add(definitionBytes, indexToStartAt, numBytes, isReversed);
         }
      }
      /// <summary>
      /// Creates a bytearray from a given pointer with a defined length
      /// </summary>
      /// <param name="pBytesStart">Pointer to start of memory</param>
      /// <param name="count">Bytes to retreive</param>
      public SO_ByteArray(IntPtr pBytesStart, int count) {
         // A zero pointer gives an empty array. Otherwise count bytes are read at offsets 0 to
         // count - 1, so the caller must own that much readable memory.
         if(IntPtr.Zero != pBytesStart) {
            for(int i = 0; i < count;  i++) {
               myBytes.Add(Marshal.ReadByte(pBytesStart, i));
            }
         }
      }
      /// <summary>
      /// Creates a bytearray from a hex-string like "435f2842", where every two characters
      /// define one 8-bit byte.
      /// </summary>
      /// <param name="hexString">Hex string containing data of one or more 8-bit bytes</param>
      public SO_ByteArray(string hexString) {
         if(hexString != null) {
            // Two characters make one byte, so "435f" gives 0x43 and 0x5F. An odd length throws
            // from Substring on the last character, and a non-hex pair throws FormatException.
            for(int i = 0; i < hexString.Length; i += 2) {
               myBytes.Add(Convert.ToByte(hexString.Substring(i, 2), 16));
            }
         }
      }
      /// <summary>
      /// Creates a bytearray as a copy of another bytearray
      /// </summary>
      /// <param name="bytesToCopy">Bytes to copy</param>
      public SO_ByteArray(SO_ByteArray bytesToCopy) {
         if(null != bytesToCopy) {
            // ToBytes returns a new array, so the copy shares no storage with bytesToCopy.
            this.Add(bytesToCopy.ToBytes());
         }
      }
      /// <summary>
      /// Adds the bytes from one bytearray to this bytearray
      /// </summary>
      /// <param name="byteArrayToAdd">Bytes to add</param>
      public void Add(SO_ByteArray byteArrayToAdd) {
         if(null == byteArrayToAdd) {
            return;
         }
         this.Add(byteArrayToAdd.ToBytes());
      }
      /// <summary>
      /// Adds the bytes from one bytearray to this bytearray
      /// </summary>
      /// <param name="byteArrayToAdd">Bytes to add</param>
      /// <param name="isReversed">If true the data will be added from a reversed order</param>
      public void Add(SO_ByteArray byteArrayToAdd, bool isReversed) {
         if(null == byteArrayToAdd) {
            return;
         }
         this.Add(byteArrayToAdd.ToBytes(), isReversed);
      }
      /// <summary>
      /// Adds the bytes from one bytearray to this bytearray
      /// </summary>
      /// <param name="byteArrayToAdd">Bytes to add</param>
      /// <param name="indexToStartAt">Where to start the process from</param>
      /// <param name="numBytes">How many values to incorporate</param>
      /// <param name="isReversed">If true the data is populated from a reversed order</param>
      public void Add(SO_ByteArray byteArrayToAdd, int indexToStartAt, int numBytes, bool isReversed) {
         if(null == byteArrayToAdd) {
            return;
         }
         this.Add(byteArrayToAdd.ToBytes(), indexToStartAt, numBytes, isReversed);
      }
      /// <summary>
      /// Adds the bytes from a raw byte[] to this bytearray
      /// </summary>
      /// <param name="bytesToAdd">Raw bytes to add</param>
      public void Add(byte[] bytesToAdd) {
         if(bytesToAdd == null) {
            return;
         }
         myBytes.AddRange(bytesToAdd);
      }
      /// <summary>
      /// Adds the bytes from a raw byte[] to this bytearray in a client-specified order
      /// </summary>
      /// <param name="bytesToAdd">Raw bytes to add</param>
      /// <param name="isReversed">If true the data is added from a reversed order</param>
      public void Add(byte[] bytesToAdd, bool isReversed) {
         if(bytesToAdd == null) {
            return;
         }
         Add(bytesToAdd, 0, bytesToAdd.Length, isReversed);
      }
      /// <summary>
      /// Adds the bytes from a raw byte[] to this bytearray in a client-specified order, beginning with an offset and for a defined length.
      /// </summary>
      /// <param name="bytesToAdd">Raw bytes to add</param>
      /// <param name="indexToStartAt">Where to start the process from</param>
      /// <param name="numBytes">How many values to incorporate</param>
      /// <param name="isReversed">If true the data is populated from a reversed order</param>
      public void Add(byte[] bytesToAdd, int indexToStartAt, int numBytes, bool isReversed) {
         if(bytesToAdd == null) {
            return;
         }
         // The same index range is read in either direction. For bytes {1, 2, 3, 4}, start 1 and
         // count 2 append 3 then 2 when reversed.
         if(isReversed) {
            for(int i = indexToStartAt + numBytes - 1; i >= indexToStartAt; i--) {
               this.Add(bytesToAdd[i]);
            }
         } else {
            // An index past the array end throws partway through, leaving the bytes before it
            // already appended.
            for(int i = indexToStartAt; i < indexToStartAt + numBytes; i++) {
               this.Add(bytesToAdd[i]);
            }
         }
      }
      /// <summary>
      /// Adds a single raw byte to this bytearray
      /// </summary>
      /// <param name="byteToAdd">Single raw byte to add</param>
      public void Add(byte byteToAdd) {
         myBytes.Add(byteToAdd);
      }
      /// <summary>
      /// Gets a given byte within the byte array at a particular index. Because this class is implemented based off of the List and List.Add idea, there is not a method to "set" an existing byte.
      /// You may use the ReplaceAt method instead.
      /// </summary>
      /// <param name="index">Index into the byte array to retreive a byte</param>
      /// <returns>Raw byte the byte array containing the data at the given index</returns>
      public byte GetAt(int index) {
         return myBytes[index];
      }
      /// <summary>
      /// Retreives the bytes of the SO_ByteArray from the offset 'index'
      /// (INCLUSIVE) up to the end
      /// </summary>
      public SO_ByteArray Sub(int index) {
         // Returns a new array, so later edits to either side do not affect the other. An index
         // equal to Count gives an empty result, and a larger one throws.
         List<byte> subBytes = myBytes.GetRange(index, myBytes.Count - index);
         if(subBytes == null) {
            return null;
         }
         return new SO_ByteArray(subBytes.ToArray());
      }
      /// <summary>
      /// Copies count bytes starting at index. The whole range must lie inside the array, or
      /// GetRange throws.
      /// </summary>
      public SO_ByteArray Sub(int index, int count) {
         List<byte> subBytes = myBytes.GetRange(index, count);
         if(subBytes == null) {
            return null;
         }
         return new SO_ByteArray(subBytes.ToArray());
      }
      /// <summary>
      /// Removes a byte from a setup byte array object at a given
      /// index (zero based)
      /// </summary>
      /// <param name="index"></param>
      public void RemoveAt(int index) {
         myBytes.RemoveAt(index);
      }
      /// <summary>
      /// Replaces a byte at a given index with a provdided
      /// byte.
      /// </summary>
      /// <param name="index"></param>
      /// <param name="replacementByte"></param>
      public void ReplaceAt(int index, byte replacementByte) {
         // The length stays the same. The index must name an existing byte, because RemoveAt
         // throws for an index equal to Count.
         this.RemoveAt(index);
         myBytes.Insert(index, replacementByte);
      }
      /// <summary>
      /// Inserts a single byte at a particular index
      /// of this object
      /// </summary>
      /// <param name="index"></param>
      /// <param name="byteToInsert"></param>
      public void Insert(int index, byte byteToInsert) {
         // An index equal to Count appends at the end.
         myBytes.Insert(index, byteToInsert);
      }
      public void Insert(int index, SO_ByteArray byteArrayToInsert) {
         if(null == byteArrayToInsert) {
            return;
         }
         this.Insert(index, byteArrayToInsert.ToBytes());
      }
      /// <summary>
      /// Inserts a list of bytes contained in a byte[] at
      /// a particular index into the bytes of this object
      /// </summary>
      /// <param name="index"></param>
      /// <param name="bytesToInsert"></param>
      public void Insert(int index, byte[] bytesToInsert) {
         if(bytesToInsert == null) {
            return;
         }
         List<byte> tempBytes = new List<byte>();
         for(int i = 0; i < bytesToInsert.Length; i++) {
            tempBytes.Add(bytesToInsert[i]);
         }
         // The whole block goes in with one call, so the bytes after index keep their order behind
         // the inserted ones.
         myBytes.InsertRange(index, tempBytes);
      }
      public void Reverse() {
         myBytes.Reverse();
      }
      public void Reverse(int index, int count) {
         myBytes.Reverse(index, count);
      }
      /// <summary>
      /// Clears the ByteArray
      /// </summary>
      public void Clear() {
         myBytes.Clear();
      }
      /// <summary>
      /// Determines whether two byte arrays have an equal amount of bytes and all of the members are equal
      /// </summary>
      /// <param name="obj">Second byte array to compare with current byte array</param>
      /// <returns>True if the two byte arrays are equal</returns>
      public override bool Equals(object obj) {
         // obj is typed as object, so this is a reference check rather than the overloaded
         // operator.
         if(this == obj) {
            return true;
         }
         if(null == obj) {
            return false;
         }
         if(this.GetType() == obj.GetType()) {
            return CheckBytesMatch(this.ToBytes(), ((SO_ByteArray)obj).ToBytes());
         }
         // Any other object is equal when its ToString matches this array's lowercase hex text.
         // For example, the string "0aff" equals an array holding 0x0A and 0xFF.
         return this.ToString().Equals(obj.ToString());
      }
      public override int GetHashCode() {
         return this.ToString().GetHashCode();
      }
      /// <summary>
      /// Converts this SO_ByteArray to an actual byte[]
      /// </summary>
      public byte[] ToBytes() {
         // Each call returns a new array, and changing it does not change this object.
         return myBytes.ToArray();
      }
      public void ToBuffer(IntPtr pBuffer) {
         // Copies exactly Count bytes, so pBuffer must point to at least that many writable bytes.
         Marshal.Copy(myBytes.ToArray(), 0, pBuffer, myBytes.Count);
      }
      public int Count {
         get {
            return myBytes.Count;
         }
      }
      #region String Handling
      public override string ToString() {
         // Lowercase with no separators: 0x0A and 0xFF give "0aff", and an empty array gives an
         // empty string.
         return BitConverter.ToString(myBytes.ToArray()).Replace("-", string.Empty).ToLower();
      }
      public string ToHexString() {
         return "0x" + ToString();
      }
      /// <summary>
      /// Uppercase digits with a dash after every second byte but never at the end. For example,
      /// 0x0A, 0xFF, 0x12 give "0AFF-12".
      /// </summary>
      public string ToSO_HexString() {
         String returnValue = string.Empty;
         int i = 0, lowValue, highValue;
         foreach (byte val in myBytes) {
            lowValue = (val & 0xF);
            highValue = ((val >> 4) & 0xF);
            if (highValue > 9) {
               // Adding 65 maps the nibble values 10 to 15 onto the characters A to F.
               returnValue += ((char)((highValue - 10) + 65)).ToString();
            } else {
               returnValue += highValue.ToString();
            }
            if (lowValue > 9) {
               returnValue += ((char)((lowValue - 10) + 65)).ToString();
            } else {
               returnValue += lowValue.ToString();
            }
            // i + 1 is the number of bytes written so far, so the dash follows each even count
            // except the last byte.
            if (((i + 1) != this.Count) && ((i + 1) % 2) == 0) {
               returnValue += "-";
            }
            i++;
         }
         return returnValue;
      }
      #endregion
      #region Equality and Additional Operators
      /// <summary>
      /// Equality operator for SO_ByteArray objects, comparing all of their bytes.
      /// </summary>
      /// <param name="l">Left hand value to compare</param>
      /// <param name="r">Right hand value to compare</param>
      /// <returns>True if both are null or contain the same bytes</returns>
      public static bool operator ==(SO_ByteArray l, SO_ByteArray r) {
         // The casts to object keep this from recursing into the overloaded operator, and they
         // make two nulls equal.
         if((object)l == (object)r) {
            return true;
         }
         // Exactly one null makes the two unequal.
         if((object)l == null || (object)r == null) {
            return false;
         }
         return CheckBytesMatch(l.ToBytes(), r.ToBytes());
      }
      public static bool operator !=(SO_ByteArray l, SO_ByteArray r) {
         return !(l == r);
      }
      /// <summary>
      /// Addition operator for SO_ByteArray objects, to allow for easy data insertion without
      /// worrying about context or management.
      /// </summary>
      /// <param name="l">Left hand value to add to</param>
      /// <param name="r">Right hand value to add</param>
      /// <returns>The left hand object, with the bytes of r appended</returns>
      public static SO_ByteArray operator +(SO_ByteArray l, SO_ByteArray r) {
         // Modifies and returns l itself, so a = b + c also changes b. A null r appends nothing,
         // and a null l throws NullReferenceException.
         l.Add(r);
         return l;
      }
      /// <summary>
      /// Checks a byte[] without using the double equals operator
      /// </summary>
      public static bool CheckBytesMatch(byte[] bytesToCompare1, byte[] bytesToCompare2) {
         // A null argument throws NullReferenceException. Arrays of different lengths never match.
         if(bytesToCompare1.Length != bytesToCompare2.Length) {
            return false;
         }
         for(int i = 0; i < bytesToCompare1.Length; i++) {
            if((byte)bytesToCompare1.GetValue(i) != (byte)bytesToCompare2.GetValue(i)) {
               return false;
            }
         }
         return true;
      }
      #endregion
   }
}
