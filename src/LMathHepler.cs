/*
 * Static geometry helpers for Unity types. They build 4x4 rotation and translation matrices, using
 * double-precision trig cast to float. They turn a quaternion into a matrix and combine it with
 * another. They also do 2D point work: angles around a centre, rotating a point, distance and
 * rectangle overlap. All methods are stateless and independent, except Transform, which feeds
 * CreateFromQuaternion into Multiply.
 */
using System;
using UnityEngine;

public static class LMathHepler
{
    /**
    * 旋转
    * angle 旋转角 按顺时针算。
    * x, y, z为三个轴
    */
    public static Matrix4x4 Rotate(double angle, double x, double y, double z)
    {
        Matrix4x4 matrix = new Matrix4x4();
        
        // Axis length used to normalise x, y and z; an all-zero axis gives mod 0, and the
        // divisions below then make every rotation element NaN.
        double mod = Math.Sqrt(x * x + y * y + z * z);
        // Degrees to radians, e.g. 90 becomes PI/2.
        angle = angle * Math.PI / 180;

        x = x / mod;
        y = y / mod;
        z = z / mod;

        double cosb = Math.Cos(angle);
        double sinb = Math.Sin(angle);
        // versin is 1 - cos; for angle 90, cosb is 0, sinb is 1 and versin is 1.
        double versin = 1 - cosb;

        // Unity's single-index indexer is column-major (index = row + 4*column), so each source
        // line fills a column: matrix[1] is m10 and matrix[4] is m01. For axis (0,0,1) and angle
        // 90, matrix[1] = -1 and matrix[4] = 1.
        matrix[0] = (float)(x * x * versin + cosb);     matrix[1] = (float)(x * y * versin - z * sinb); matrix[2] = (float)(x * z * versin + y * sinb); matrix[3] = 0;
        matrix[4] = (float)(y * x * versin + z * sinb); matrix[5] = (float)(y * y * versin + cosb);      matrix[6] = (float)(y * z * versin - x * sinb); matrix[7] = 0;
        matrix[8] = (float)(z * x * versin - y * sinb);    matrix[9] = (float)(z * y * versin + x * sinb);    matrix[10] = (float)(z * z * versin + cosb);   matrix[11] = 0;
        // Indices 12 to 14 are m03, m13 and m23 in Unity's layout, so no translation is added and
        // m33 is 1.
        matrix[12] = 0;          matrix[13] = 0;          matrix[14] = 0;    matrix[15] = 1;

        return matrix;

    }

    /// <summary>
    /// rotationx
    /// </summary>
    /// <param name="radians">radians</param>
    /// <returns>Matrix4</returns>
    public static Matrix4x4 CreateRotationX(float radians)
    {
        // Starts from identity, so only the four elements written below differ from it; for
        // radians = PI/2 they become m11 about 0, m12 = 1, m21 = -1, m22 about 0.
        Matrix4x4 trans = Matrix4x4.identity;
        trans.m11 = (float)Math.Cos(radians);
        trans.m12 = (float)Math.Sin(radians);
        trans.m21 = -trans.m12;
        trans.m22 = trans.m11;
        return trans;
    }

    /// <summary>
    /// Extension method, so it can be called as q.CreateFromQuaternion(). The 1 - 2(...) diagonal
    /// terms give a pure rotation only for a unit quaternion; (0,0,0,1) yields identity. Row 3 and
    /// column 3 keep their identity values.
    /// </summary>
    public static Matrix4x4 CreateFromQuaternion(this Quaternion quaternion)
    {
        Matrix4x4 matrix = Matrix4x4.identity;
        matrix.m00 = 1 - 2 * (quaternion.y * quaternion.y + quaternion.z * quaternion.z);
        matrix.m01 = 2 * (quaternion.x * quaternion.y + quaternion.w * quaternion.z);
        matrix.m02 = 2 * (quaternion.x * quaternion.z - quaternion.w * quaternion.y);

        matrix.m10 = 2 * (quaternion.x * quaternion.y - quaternion.w * quaternion.z);
        matrix.m11 = 1 - 2 * (quaternion.x * quaternion.x + quaternion.z * quaternion.z);
        matrix.m12 = 2 * (quaternion.y * quaternion.z + quaternion.w * quaternion.x);

        matrix.m20 = 2 * (quaternion.x * quaternion.z + quaternion.w * quaternion.y);
        matrix.m21 = 2 * (quaternion.y * quaternion.z - quaternion.w * quaternion.x);
        matrix.m22 = 1 - 2 * (quaternion.x * quaternion.x + quaternion.y * quaternion.y);
        return matrix;
    }

    /// <summary>
    /// Returns a new matrix with rotation applied.
    /// </summary>
    /// <param name="matrix">matrix</param>
    /// <param name="rotation">rotation</param>
    /// <returns>Matrix4</returns>
    public static Matrix4x4 Transform(Matrix4x4 matrix, Quaternion rotation)
    {
        // The quaternion is converted first and passed as the right-hand operand, with the input
        // matrix on the left.
        Matrix4x4 rotMat = CreateFromQuaternion(rotation);
        return Multiply(matrix, rotMat);
    }

    /// <summary>
    /// matrix
    /// </summary>
    /// <param name="matrix1">matrix1</param>
    /// <param name="matrix2">matrix2</param>
    /// <returns>Matrix4x4</returns>
    public static Matrix4x4 Multiply(Matrix4x4 matrix1, Matrix4x4 matrix2)
    {
        // Each element is a row of matrix1 times a column of matrix2; both operands are structs
        // passed by value, so neither caller's matrix is changed.
        return new Matrix4x4
        {
            m00 = matrix1.m00 * matrix2.m00 + matrix1.m01 * matrix2.m10 + matrix1.m02 * matrix2.m20 + matrix1.m03 * matrix2.m30,
            m01 = matrix1.m00 * matrix2.m01 + matrix1.m01 * matrix2.m11 + matrix1.m02 * matrix2.m21 + matrix1.m03 * matrix2.m31,
            m02 = matrix1.m00 * matrix2.m02 + matrix1.m01 * matrix2.m12 + matrix1.m02 * matrix2.m22 + matrix1.m03 * matrix2.m32,
            m03 = matrix1.m00 * matrix2.m03 + matrix1.m01 * matrix2.m13 + matrix1.m02 * matrix2.m23 + matrix1.m03 * matrix2.m33,
            m10 = matrix1.m10 * matrix2.m00 + matrix1.m11 * matrix2.m10 + matrix1.m12 * matrix2.m20 + matrix1.m13 * matrix2.m30,
            m11 = matrix1.m10 * matrix2.m01 + matrix1.m11 * matrix2.m11 + matrix1.m12 * matrix2.m21 + matrix1.m13 * matrix2.m31,
            m12 = matrix1.m10 * matrix2.m02 + matrix1.m11 * matrix2.m12 + matrix1.m12 * matrix2.m22 + matrix1.m13 * matrix2.m32,
            m13 = matrix1.m10 * matrix2.m03 + matrix1.m11 * matrix2.m13 + matrix1.m12 * matrix2.m23 + matrix1.m13 * matrix2.m33,
            m20 = matrix1.m20 * matrix2.m00 + matrix1.m21 * matrix2.m10 + matrix1.m22 * matrix2.m20 + matrix1.m23 * matrix2.m30,
            m21 = matrix1.m20 * matrix2.m01 + matrix1.m21 * matrix2.m11 + matrix1.m22 * matrix2.m21 + matrix1.m23 * matrix2.m31,
            m22 = matrix1.m20 * matrix2.m02 + matrix1.m21 * matrix2.m12 + matrix1.m22 * matrix2.m22 + matrix1.m23 * matrix2.m32,
            m23 = matrix1.m20 * matrix2.m03 + matrix1.m21 * matrix2.m13 + matrix1.m22 * matrix2.m23 + matrix1.m23 * matrix2.m33,
            m30 = matrix1.m30 * matrix2.m00 + matrix1.m31 * matrix2.m10 + matrix1.m32 * matrix2.m20 + matrix1.m33 * matrix2.m30,
            m31 = matrix1.m30 * matrix2.m01 + matrix1.m31 * matrix2.m11 + matrix1.m32 * matrix2.m21 + matrix1.m33 * matrix2.m31,
            m32 = matrix1.m30 * matrix2.m02 + matrix1.m31 * matrix2.m12 + matrix1.m32 * matrix2.m22 + matrix1.m33 * matrix2.m32,
            m33 = matrix1.m30 * matrix2.m03 + matrix1.m31 * matrix2.m13 + matrix1.m32 * matrix2.m23 + matrix1.m33 * matrix2.m33
        };
    }

    /// <summary>
    /// Writes x, y and z into single indices 3, 7 and 11, which in Unity's column-major indexer are
    /// m30, m31 and m32; every other element stays identity.
    /// </summary>
    public static Matrix4x4 Transform2D(float x,float y,float z)
    {
        Matrix4x4 matrix = Matrix4x4.identity;
        matrix[3] = x;
        matrix[7] = y;
        matrix[11] = z;
        return matrix;
    }

    /// <summary>
    /// 以center为中心，p1相对默认方向的旋转角度
    /// </summary>
    /// <param name="center">点1</param>
    /// <param name="p1">点2</param>
    /// <returns></returns>
    public static double CalculateRotateAngle(Vector2 center, Vector2 p1)
    {
        // Offset of p1 from center; the angle is measured for this vector, so center itself gives
        // p = (0,0) and atan2(0,0) = 0.
        Vector2 p = p1 - center;

        //选定一个默认方向，暂且设置为与Y轴平行
        Vector2 defaultVector = new Vector2(0, 1);

        // atan2 of the default (0,1) is PI/2, so this is the angle of p from +X, counter-clockwise
        // positive, minus 90 degrees.
        double rotateAngle = Math.Atan2(p.y, p.x) - Math.Atan2(defaultVector.y, defaultVector.x);
        rotateAngle = rotateAngle * 180 / Math.PI;

        // Wraps negatives into [0, 360): p = (1,0) gives -90, stored as 270; p = (0,-1) gives
        // -180, stored as 180.
        if (rotateAngle < 0)
        {
            rotateAngle = 360 + rotateAngle;
        }

        return (rotateAngle);
    }

    public static double GetAngleDegree(Vector2 origin, Vector2 target)
    {
        // atan2 lies in [-180, 180] degrees, so degree lies in [90, 450] before the modulo.
        // Example: origin (0,0) and target (0,1) give atan2(-1,0) = -90, degree 360, and the
        // result is 0.
        double degree = 270 - Math.Atan2(origin.y - target.y, origin.x - target.x) * 180 / Math.PI;

        return (degree % 360);
    }

    /// <summary>
    /// With rotate = -angle, the formulas expand to dx*cos(angle) - dy*sin(angle) and dx*sin(angle)
    /// + dy*cos(angle). Example: center (0,0), p1 (1,0) and angle 90 give about (0,1).
    /// </summary>
    public static Vector2 PointRotate(Vector2 center, Vector2 p1, double angle)
    {
        Vector2 tempPoint = new Vector2();

        //首先将角度转成匹配我们先前算法的值
        double rotate = (-angle * Math.PI / 180);

        double px = (p1.x - center.x) * Math.Cos(rotate) + (p1.y - center.y) * Math.Sin(rotate) + center.x;

        double py = -1 * (p1.x - center.x) * Math.Sin(rotate) + (p1.y - center.y) * Math.Cos(rotate) + center.y;

        //一旦变为int后，两点间就会有较大误差
        tempPoint.x = (int)px;
        // The int cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2; the returned
        // Vector2 always holds whole numbers.
        tempPoint.y = (int)py;
        return (tempPoint);
    }

    public static double GetDistance(Vector2 p1, Vector2 p2)
    {
        double xd = p1.x - p2.x;
        double yd = p1.y - p2.y;

        // Computed in double from the float components and returned as double.
        return Math.Sqrt((xd * xd) + (yd * yd));
    }

    /// <summary>
    /// 返回两个矩形形成的最大平面面积
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Rect OverlapArea(Rect a, Rect b)
    {
        //矩形2 min - 矩形1 max
        Vector2 overlapping1 = new Vector2(b.xMin, b.yMin) - new Vector2(a.xMax, a.yMax);

        //矩形1 min - 矩形2 max
        Vector2 overlapping2 = new Vector2(a.xMin, a.yMin) - new Vector2(b.xMax, b.yMax);

        // A positive component in either difference means one rectangle starts after the other
        // ends on that axis, so an empty Rect is returned; touching edges give 0 and pass on.
        if (overlapping1.x > 0 || overlapping1.y > 0)
            return new Rect();
        if (overlapping2.x > 0 || overlapping2.y > 0)
            return new Rect();

        // Equal differences arise when a and b share a centre, for example a = (0,0,10,10) and
        // b = (2,2,6,6): both are (-8,-8), and the overlap is the smaller one, Rect(2, 2, 6, 6).
        if (overlapping1 == overlapping2)
            return new Rect(Math.Max(a.xMin, b.xMin), Math.Max(a.yMin, b.yMin), Math.Min(a.width, b.width), Math.Min(a.height, b.height));

        // Example: a = (0,0,10,10) and b = (5,5,10,10) give overlapping1 = (-5,-5) and
        // overlapping2 = (-15,-15); the overlap runs from the larger minimum to the smaller
        // maximum, Rect(5, 5, 5, 5).
        return new Rect(Math.Max(a.xMin, b.xMin), Math.Max(a.yMin, b.yMin), Math.Min(a.xMax, b.xMax) - Math.Max(a.xMin, b.xMin), Math.Min(a.yMax, b.yMax) - Math.Max(a.yMin, b.yMin));
    }
}
