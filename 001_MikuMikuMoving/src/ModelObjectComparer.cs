using System;
using System.Collections.Generic;
using System.Collections;

namespace MikuMikuMoving
{
    // orders models by descending Z position relative to the camera
    class ModelObjectComparer : IComparer<ModelObject>
    {
        /// <summary>
        /// Must be set before sorting; both Z positions are measured against this camera.
        /// </summary>
        public Camera camera;

        /// <summary>
        /// Operands are swapped so a larger Z sorts first, giving descending order.
        /// </summary>
        public int Compare(ModelObject obj1, ModelObject obj2)
        {
            return obj2.GetZPosition(camera).CompareTo(obj1.GetZPosition(camera));
        }
    }
}
