// Stand-in for Managed DirectX's math (namespace Microsoft.DirectX), which runs only on Windows.
// Only the members the project calls. Row vectors and left-handed coordinates, as Direct3D defines
// them; the work is handed on to System.Numerics wherever it has the same operation.
using System;
using Numerics = System.Numerics;

namespace Microsoft.DirectX
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        internal Numerics.Vector3 ToNumerics()
        {
            return new Numerics.Vector3(X, Y, Z);
        }
    }

    public struct Quaternion
    {
        internal Numerics.Quaternion Value;

        public static Quaternion Identity
        {
            get { return new Quaternion { Value = Numerics.Quaternion.Identity }; }
        }

        public static Quaternion RotationMatrix(Matrix m)
        {
            return new Quaternion { Value = Numerics.Quaternion.CreateFromRotationMatrix(m.Value) };
        }
    }

    public struct Matrix
    {
        /// <summary>
        /// Managed DirectX's Matrix has sixteen public writable fields, M11 to M44. This stub keeps
        /// a System.Numerics matrix and exposes only M41, M42 and M43, read-only.
        /// </summary>
        internal Numerics.Matrix4x4 Value;

        Matrix(Numerics.Matrix4x4 value)
        {
            Value = value;
        }

        /// <summary>The translation row.</summary>
        public float M41 { get { return Value.M41; } }
        public float M42 { get { return Value.M42; } }
        public float M43 { get { return Value.M43; } }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return new Matrix(a.Value * b.Value);
        }

        public static Matrix RotationX(float angle)
        {
            return new Matrix(Numerics.Matrix4x4.CreateRotationX(angle));
        }

        public static Matrix RotationY(float angle)
        {
            return new Matrix(Numerics.Matrix4x4.CreateRotationY(angle));
        }

        public static Matrix RotationZ(float angle)
        {
            return new Matrix(Numerics.Matrix4x4.CreateRotationZ(angle));
        }

        /// <summary>
        /// Scaling about scalingCenter along the axes turned by scalingRotation, then rotation about
        /// rotationCenter, then translation.
        /// </summary>
        public static Matrix Transformation(Vector3 scalingCenter, Quaternion scalingRotation, Vector3 scaling,
            Vector3 rotationCenter, Quaternion rotation, Vector3 translation)
        {
            var sc = scalingCenter.ToNumerics();
            var sr = Numerics.Matrix4x4.CreateFromQuaternion(scalingRotation.Value);
            var rc = rotationCenter.ToNumerics();
            return new Matrix(Numerics.Matrix4x4.CreateTranslation(-sc) * Numerics.Matrix4x4.Transpose(sr)
                * Numerics.Matrix4x4.CreateScale(scaling.ToNumerics()) * sr * Numerics.Matrix4x4.CreateTranslation(sc - rc)
                * Numerics.Matrix4x4.CreateFromQuaternion(rotation.Value)
                * Numerics.Matrix4x4.CreateTranslation(rc + translation.ToNumerics()));
        }

        public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            var eye = cameraPosition.ToNumerics();
            var z = Numerics.Vector3.Normalize(cameraTarget.ToNumerics() - eye);
            var x = Numerics.Vector3.Normalize(Numerics.Vector3.Cross(cameraUpVector.ToNumerics(), z));
            var y = Numerics.Vector3.Cross(z, x);
            return new Matrix(new Numerics.Matrix4x4(
                x.X, y.X, z.X, 0,
                x.Y, y.Y, z.Y, 0,
                x.Z, y.Z, z.Z, 0,
                -Numerics.Vector3.Dot(x, eye), -Numerics.Vector3.Dot(y, eye), -Numerics.Vector3.Dot(z, eye), 1));
        }

        public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
        {
            float yScale = 1 / (float)Math.Tan(fieldOfViewY / 2);
            float depth = zfarPlane / (zfarPlane - znearPlane);
            return new Matrix(new Numerics.Matrix4x4(
                yScale / aspectRatio, 0, 0, 0,
                0, yScale, 0, 0,
                0, 0, depth, 1,
                0, 0, -znearPlane * depth, 0));
        }
    }

    public class DirectXException : Exception
    {
        public DirectXException(string message) : base(message)
        {
        }
    }
}
