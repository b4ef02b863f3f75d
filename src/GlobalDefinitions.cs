#pragma warning disable SA1600
namespace BraroTec.Peldarel.CommonImaging
{
  public static class GlobalDefinitions
  {
    public const string ArtDesktopCopyright = "ArtDesktop (c) 2014";
  }
}
