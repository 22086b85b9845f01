/*
 * Exposes a model's materials to plugins. The materials are located through
 * Controller.ObjectList[ModelID].modelfile. MaterialCollection hands out a CMaterial for each
 * position in the Materials array. CMaterial reads and writes that entry directly. Its Original
 * property returns a read-only COriginalMaterial over the OriginalMaterials entry at the same
 * index. Color values go through CommonAPI.ConvertToColor in both directions, and every other
 * value is passed through unchanged. Nothing is cached, so every access indexes ObjectList and the
 * material array again, and setters change the model file's material without any refresh call
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MikuMikuPlugin;
using DxMath;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// Has no access modifier, so the class is internal. Plugins see it only through the
    /// MikuMikuPlugin.MaterialCollection type returned by Model.Materials.
    /// </summary>
    class MaterialCollection : MikuMikuPlugin.MaterialCollection, IEnumerable<Material>, System.Collections.IEnumerable
    {
        internal SystemController Controller;

        /// <summary>
        /// Key into Controller.ObjectList that selects the model whose materials are listed.
        /// </summary>
        internal int ModelID { get; set; }

        internal MaterialCollection(SystemController _controller, int _modelID)
        {
            this.Controller = _controller;
            this.ModelID = _modelID;
        }

        public IEnumerator<Material> GetEnumerator()
        {
            for (int i = 0; i < this.Count; i++)
            {
                yield return new CMaterial(this.Controller, this.ModelID, i);
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Length of the model file's Materials array, read anew on each call.
        /// </summary>
        public int Count
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials.Length; }
        }

        /// <summary>
        /// Returns null outside 0 to Count - 1 rather than throwing.
        /// </summary>
        public Material this[int index]
        {
            get
            {
                if (index >= 0 && index < this.Count)
                {
                    return new CMaterial(this.Controller, this.ModelID, index);
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Live view of one material; each property goes to the Materials array of the model file.
    /// </summary>
    public class CMaterial : Material
    {
        internal SystemController Controller;
        internal int ModelID;
        /// <summary>
        /// Index into both Materials and OriginalMaterials; Original reuses it for the second
        /// array.
        /// </summary>
        internal int MaterialID;

        internal CMaterial(SystemController _controller, int _modelID, int _materialID)
        {
            this.Controller = _controller;
            this.ModelID = _modelID;
            this.MaterialID = _materialID;
        }

        public string Name
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Name; }
        }
        public string EnglishName
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].EnglishName; }
        }
        /// <summary>
        /// Picks the name by the static SystemController.Language: Japanese returns Name, and any
        /// other language returns EnglishName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (SystemController.Language == Language.ja)
                {
                    return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Name;
                }
                else
                {
                    return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].EnglishName;
                }
            }
        }

        /// <summary>
        /// Diffuse has four components while Specular, Ambient and Emissive have three;
        /// ConvertToColor is used with the matching vector size each way.
        /// </summary>
        public Vector4 Diffuse
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Diffuse); }
            // Writes the converted color back into the material entry at once; no redraw or notify
            // call follows here.
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Diffuse = CommonAPI.ConvertToColor(value); }
        }

        public Vector3 Specular
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Specular); }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Specular = CommonAPI.ConvertToColor(value); }
        }

        /// <summary>
        /// Plain floats and flags are stored as given, with no range check.
        /// </summary>
        public float SpecularPower
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].SpecularPower; }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].SpecularPower = value; }
        }

        public Vector3 Ambient
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Ambient); }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Ambient = CommonAPI.ConvertToColor(value); }
        }

        public Vector3 Emissive
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Emissive); }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Emissive = CommonAPI.ConvertToColor(value); }
        }

        /// <summary>
        /// The draw flags below are simple boolean pass-throughs to the material entry.
        /// </summary>
        public bool DrawBothFace
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawBothFace; }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawBothFace = value; }
        }

        public bool DrawGroundShadow
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawGroundShadow; }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawGroundShadow = value; }
        }

        public bool DrawSelfShadowMap
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawSelfShadowMap; }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawSelfShadowMap = value; }
        }

        public bool DrawSelfShadow
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawSelfShadow; }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawSelfShadow = value; }
        }

        public bool DrawEdge
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawEdge; }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].DrawEdge = value; }
        }

        public bool IsScreen
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].IsScreen; }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].IsScreen = value; }
        }

        /// <summary>
        /// Edge color is four-component, like Diffuse.
        /// </summary>
        public Vector4 EdgeColor
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].EdgeColor); }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].EdgeColor = CommonAPI.ConvertToColor(value); }
        }

        public float EdgeSize
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].EdgeSize; }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].EdgeSize = value; }
        }

        /// <summary>
        /// Memo text is passed through as given.
        /// </summary>
        public string Memo
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Memo; }
            set { this.Controller.ObjectList[ModelID].modelfile.Materials[MaterialID].Memo = value; }
        }

        /// <summary>
        /// Builds a new wrapper on each read, bound to the same model and material index.
        /// </summary>
        public OriginalMaterial Original
        {
            get { return new COriginalMaterial(this.Controller, this.ModelID, this.MaterialID); }
        }
    }

    /// <summary>
    /// Read-only view of the OriginalMaterials entry; it has getters only, so plugins cannot change
    /// the stored original values through it.
    /// </summary>
    public class COriginalMaterial : OriginalMaterial
    {
        internal SystemController Controller;
        internal int ModelID;
        internal int MaterialID;

        internal COriginalMaterial(SystemController _controller, int _modelID, int _materialID)
        {
            this.Controller = _controller;
            this.ModelID = _modelID;
            this.MaterialID = _materialID;
        }

        /// <summary>
        /// Converted with ConvertToColor in the same way as CMaterial.Diffuse, but read from
        /// OriginalMaterials.
        /// </summary>
        public Vector4 Diffuse
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].Diffuse); }
        }

        public Vector3 Specular
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].Specular); }
        }

        /// <summary>
        /// Plain values are returned as stored in the original entry.
        /// </summary>
        public float SpecularPower
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].SpecularPower; }
        }

        public Vector3 Ambient
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].Ambient); }
        }

        public Vector3 Emissive
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].Emissive); }
        }

        public bool DrawBothFace
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].DrawBothFace; }
        }

        public bool DrawGroundShadow
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].DrawGroundShadow; }
        }

        public bool DrawSelfShadowMap
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].DrawSelfShadowMap; }
        }

        public bool DrawSelfShadow
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].DrawSelfShadow; }
        }

        public bool DrawEdge
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].DrawEdge; }
        }

        public bool IsScreen
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].IsScreen; }
        }

        /// <summary>
        /// Four-component edge color from the original entry.
        /// </summary>
        public Vector4 EdgeColor
        {
            get { return CommonAPI.ConvertToColor(this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].EdgeColor); }
        }

        public float EdgeSize
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].EdgeSize; }
        }

        /// <summary>
        /// Original memo text, returned as stored.
        /// </summary>
        public string Memo
        {
            get { return this.Controller.ObjectList[ModelID].modelfile.OriginalMaterials[MaterialID].Memo; }
        }
    }

}
