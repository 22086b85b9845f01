/*
 * Value type holding an external parent key, a related model ID, a related bone ID and an Interpol
 * flag.
 */
using System;

namespace MikuMikuMoving
{
    [Serializable]
    struct RelatedData
    {
        public int ExternalParentKey;
        public int RelatedModelID;
        public int RelatedBoneID;
        public bool Interpol;

        public RelatedData(int _externalParentKey, int _relatedModelID, int _relatedBoneID, bool _interop)
        {
            ExternalParentKey = _externalParentKey;
            RelatedModelID = _relatedModelID;
            RelatedBoneID = _relatedBoneID;
            Interpol = _interop;
        }

        /// <summary>
        /// Equality covers the three IDs only, so entries that differ just in Interpol compare
        /// equal; obj must be a RelatedData for the cast to succeed.
        /// </summary>
        public override bool Equals(object obj)
        {
            RelatedData rd = (RelatedData)obj;
            return (rd.ExternalParentKey == ExternalParentKey && rd.RelatedModelID == RelatedModelID && rd.RelatedBoneID == RelatedBoneID);
        }

        public static bool operator ==(RelatedData a, RelatedData b)
        {
            return (a.ExternalParentKey == b.ExternalParentKey && a.RelatedModelID == b.RelatedModelID && a.RelatedBoneID == b.RelatedBoneID);
        }

        public static bool operator !=(RelatedData a, RelatedData b)
        {
            // Negation of ==: true as soon as any one of the three IDs differs.
            return (a.ExternalParentKey != b.ExternalParentKey || a.RelatedModelID != b.RelatedModelID || a.RelatedBoneID != b.RelatedBoneID);
        }
    }
}
