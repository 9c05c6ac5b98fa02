/*
 * A sealed ToothButtonLinked that adds nothing; its constructor forwards the tooth index to the
 * base.
 */
using ActivityGUIElements;
using SO_Resources;

namespace FlatGUIFramework
{
    sealed class AGToothButtonLinked : ToothButtonLinked
    {

        public AGToothButtonLinked(int ToothToRepresentIndex) : base(ToothToRepresentIndex) { }
    }
}
