// Stand-in for SharpShell's COMServerAssociation attribute: records which items the extension is
// registered for; with no COM registration here it is read by nothing but reflection.
using System;

namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        Directory,
        AllFiles
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType)
        {
            AssociationType = associationType;
        }

        public AssociationType AssociationType { get; private set; }
    }
}
