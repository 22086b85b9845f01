using System;
using System.Collections.Generic;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// Light-space perspective shadow map (Wimmer, Scherzer, Purgathofer 2004) for a directional
    /// light, in left-handed row-vector form. The body is the view frustum clipped to the scene
    /// box. In a light view whose Y axis is the view direction projected onto the light's plane,
    /// a perspective along Y with near distance n_opt = (z_n + sqrt(z_n z_f)) / sin(gamma) spreads
    /// the shadow map texels in favour of the viewer. When view and light are nearly parallel
    /// this falls back to a focused orthographic map.
    /// </summary>
    class LiSPSMLightCamera
    {
        public Matrix LightView { get; private set; }
        public Matrix LightProjection { get; private set; }

        public LiSPSMLightCamera()
        {
            LightView = Matrix.Identity;
            LightProjection = Matrix.Identity;
        }

        public void Update(Matrix view, Matrix proj, Vector3 eyePos, Vector3 viewDir, Vector3 upVector, Vector3 lightDir, BoundingBox sceneBox)
        {
            viewDir = Vector3.Normalize(viewDir);
            lightDir = Vector3.Normalize(lightDir);
            List<Vector3> body = BodyPoints(view * proj, sceneBox);

            // PerspectiveFovLH: M33 = f / (f - n) and M43 = -n f / (f - n).
            float zNear = -proj.M43 / proj.M33;

            float cosGamma = Vector3.Dot(viewDir, lightDir);
            float sinGamma = (float)Math.Sqrt(Math.Max(0.0, 1.0 - cosGamma * cosGamma));
            bool perspective = sinGamma > 0.01f;

            // Up is the view direction projected onto the plane normal to the light.
            Vector3 up = perspective ? viewDir - lightDir * cosGamma : upVector - lightDir * Vector3.Dot(upVector, lightDir);
            if (up.LengthSquared() < 1e-8f)
            {
                up = Math.Abs(lightDir.Y) < 0.9f ? Vector3.UnitY : Vector3.UnitX;
                up = up - lightDir * Vector3.Dot(up, lightDir);
            }
            up = Vector3.Normalize(up);
            Matrix lightView = Matrix.LookAtLH(eyePos, eyePos + lightDir, up);

            Vector3 min, max;
            Bounds(body, lightView, out min, out max);
            // Casters between the light and the body are kept by reaching back to the scene box.
            Vector3 sceneMin, sceneMax;
            Bounds(BoxCorners(sceneBox), lightView, out sceneMin, out sceneMax);
            float casterZ = Math.Min(min.Z, sceneMin.Z);

            Matrix lispsm = Matrix.Identity;
            float d = max.Y - min.Y;
            if (perspective && d > 1e-4f)
            {
                float zn = zNear / sinGamma;
                float zf = zn + d * sinGamma;
                float n = (float)((zn + Math.Sqrt(zf * zn)) / sinGamma);
                float f = n + d;
                // The projection centre sits n before the near side of the body along Y.
                lightView = lightView * Matrix.Translation(0, n - min.Y, 0);
                lispsm.M22 = (f + n) / (f - n);
                lispsm.M24 = 1f;
                lispsm.M42 = -2f * f * n / (f - n);
                lispsm.M44 = 0f;
            }

            // Fit the warped body, and its copy pushed back to the casters, into the unit cube.
            List<Vector3> fit = new List<Vector3>();
            foreach (Vector3 p in body)
            {
                Vector3 l = Vector3.TransformCoordinate(p, lightView);
                fit.Add(l);
                fit.Add(new Vector3(l.X, l.Y, casterZ));
            }
            Bounds(fit, lispsm, out min, out max);
            LightView = lightView;
            LightProjection = lispsm * Matrix.OrthoOffCenterLH(min.X, max.X, min.Y, max.Y, min.Z, max.Z);
        }

        /// <summary>
        /// Frustum corners clamped into the box, plus box corners inside the frustum.
        /// </summary>
        private static List<Vector3> BodyPoints(Matrix viewProj, BoundingBox box)
        {
            List<Vector3> points = new List<Vector3>();
            Matrix inv = Matrix.Invert(viewProj);
            for (int i = 0; i < 8; i++)
            {
                Vector3 c = Vector3.TransformCoordinate(new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? 0 : 1), inv);
                points.Add(Vector3.Minimize(Vector3.Maximize(c, box.Minimum), box.Maximum));
            }
            foreach (Vector3 c in BoxCorners(box))
            {
                float x = c.X * viewProj.M11 + c.Y * viewProj.M21 + c.Z * viewProj.M31 + viewProj.M41;
                float y = c.X * viewProj.M12 + c.Y * viewProj.M22 + c.Z * viewProj.M32 + viewProj.M42;
                float z = c.X * viewProj.M13 + c.Y * viewProj.M23 + c.Z * viewProj.M33 + viewProj.M43;
                float w = c.X * viewProj.M14 + c.Y * viewProj.M24 + c.Z * viewProj.M34 + viewProj.M44;
                if (w > 0 && Math.Abs(x) <= w && Math.Abs(y) <= w && z >= 0 && z <= w)
                {
                    points.Add(c);
                }
            }
            return points;
        }

        private static List<Vector3> BoxCorners(BoundingBox box)
        {
            List<Vector3> corners = new List<Vector3>();
            for (int i = 0; i < 8; i++)
            {
                corners.Add(new Vector3((i & 1) == 0 ? box.Minimum.X : box.Maximum.X,
                    (i & 2) == 0 ? box.Minimum.Y : box.Maximum.Y,
                    (i & 4) == 0 ? box.Minimum.Z : box.Maximum.Z));
            }
            return corners;
        }

        private static void Bounds(List<Vector3> points, Matrix m, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            foreach (Vector3 p in points)
            {
                Vector3 t = Vector3.TransformCoordinate(p, m);
                min = Vector3.Minimize(min, t);
                max = Vector3.Maximize(max, t);
            }
        }
    }
}
