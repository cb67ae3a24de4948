/*
 * Two frequency levels, low and high, for a blueberry task.
 */
namespace SCS900MapUnmanaged {
public enum NativeBlueBerryTaskFrequency {
  blueberry_low,
  blueberry_high
}

}
