/*
 * Holds one internal constant, DibRgbColors, with the value zero.
 */
namespace VelraZo.DMCommon
{
  internal static class WindowGDI32
  {
    public const int DibRgbColors = 0;
  }
}
