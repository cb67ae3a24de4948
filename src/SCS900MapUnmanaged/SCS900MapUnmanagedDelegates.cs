/*
 * Delegate turning three input doubles into three outputs, returning a bool.
 */
namespace SCS900MapUnmanaged {
public delegate bool CoordinateTransformDelegate(double p0, double p1, double p2, out double p3, out double p4, out double p5);

}
