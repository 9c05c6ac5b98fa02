using System;
using System.Collections.Generic;

using SO.Resources;

namespace IxbeLix
{
   /// <summary>
   /// The <code>Feature</code> class represents operations, programs, capabilities, or enhancements to SelnoTia' software.
   /// </summary>
   /// <remarks>
   /// Each program or function delivered by SelnoTia is a feature.
   /// Features can be purchased directly from SelnoTia or from one of our <see cref="Reseller"/>s.
   /// </remarks>
   /// <seealso cref="Reseller"/>
   [Serializable]
   public abstract class Feature
   {
      private static readonly ResourceManager s_resources = ResourceManager.Instance;

      private string myName;
      private string myEnglishName;

      /// <summary>
      /// Which application or package that this feature is associated with.
      /// </summary>
      /// <value>The associated program name or <code>null</code>.</value>
      public abstract string Application { get; }


      /// <summary>
      /// Determines an internal identifier for this feature.  Must be unique.
      /// </summary>
      /// <returns>The unique identifier.</returns>
      protected abstract ushort getCode();

      /// <summary>
      /// Instantiates a new feature.
      /// </summary>
      /// <param name="name">The <em>localized</em> name for this feature.</param>
      /// <param name="englishName">The unique English name for this feature.</param>
      /// <exception cref="ArgumentNullException"><var>englishName</var> is null.</exception>
      /// <exception cref="ArgumentException"><var>englishName</var> is empty.</exception>
      protected Feature(string name, string englishName)
      {
         // The English name is required and must contain more than whitespace; the localized name
         // may be null.
         if (englishName == null) {
            throw new ArgumentNullException("englishName", "An English name must be associated with a feature");
         } else if (englishName.Trim().Length < 1) {
            throw new ArgumentException("An English name must be associated with a feature", "englishName");
         }
         // A null localized name falls back to the trimmed English name. A name that is given is
         // stored as passed, without trimming.
         myName = name ?? englishName.Trim();
         // The stored English name is always trimmed, so "  Foo " and "Foo" produce the same
         // EnglishName.
         myEnglishName = englishName.Trim();
      }


      /// <summary>
      /// Gets the localized name for this feature.
      /// </summary>
      /// <value>The localized name for this feature.</value>
      public string Name => myName;



      /// <summary>
      /// Gets the English (default) name for this feature.
      /// </summary>
      /// <value>The English name for this feature.</value>
      public string EnglishName => myEnglishName;


      /// <summary>
      /// Gets a <code>String</code> version of this feature.
      /// </summary>
      /// <value>Localized representation of the feature.</value>
      public override string ToString() => Name;

      /// <summary>
      /// Lets code in this assembly read the protected code, for example to compare features.
      /// </summary>
      internal ushort getInternalCode() => getCode();


      /// <summary>
      /// Gets the flag determining whether this feature can be purchased independently.
      /// </summary>
      /// <value><code>true</code> if purchases are allowed; otherwise <code>false</code>.  Defaults to <code>true</code>.</value>
      protected virtual bool IsAvailableForPurchase => true;



      /// <summary>
      /// Gets the unique hash code for this feature.
      /// </summary>
      /// <returns>Hash code.</returns>
      /// <remarks>
      /// The hash code for this feature.
      /// </remarks>
      public override int GetHashCode() => ((unchecked((-388626459 * -1521134295) +
         EqualityComparer<string>.Default.GetHashCode(Application)) * -1521134295 +
         EqualityComparer<ushort>.Default.GetHashCode(getCode())));


      /// <summary>
      /// Determines if a given feature is the same as this one.  This is accomplished by comparing the
      /// appropriate fields, not via reference.
      /// </summary>
      /// <param name="obj">Comparison object.</param>
      /// <returns><code>true</code> if obj references an identical feature; otherwise <code>false</code>.</returns>
      public override bool Equals(object obj) => ((obj as Feature) != null) && (this == (Feature)obj);


      /// <summary>
      /// Implements the equality operator (==) for two Feature values.
      /// </summary>
      /// <param name="l">Left operand.</param>
      /// <param name="r">Right operand.</param>
      /// <returns><code>true</code> if <var>l</var> references the same feature as <var>r</var>; otherwise <code>false</code>.
      /// Method <code>getInternalCode()</code> is used to determine equality.
      /// </returns>
      public static bool operator ==(Feature l, Feature r)
      {
         // Casting to object compares references; using == on Feature here would call this
         // operator again.
         if (((object)l) == ((object)r)) {
            // Trivial case --> same object or both null
            return true;
         } else if (((object)l == null) || ((object)r == null)) {
            // Exactly one operand is null at this point, so they cannot be equal.
            return false;
         }
         // Not same object; check both operands
         return ((l.Application == r.Application) && (l.getCode() == r.getCode()));
      }



      /// <summary>
      /// Implements the inequality operator (!=) for two Feature values.
      /// </summary>
      /// <param name="l">Left operand.</param>
      /// <param name="r">Right operand.</param>
      /// <returns><code>true</code> if <var>l</var> references the different feature than <var>r</var>; otherwise <code>false</code>.
      /// Method <code>getInternalCode()</code> is used to determine equality.
      /// </returns>
      public static bool operator !=(Feature l, Feature r) => !(l == r);
   }
}
