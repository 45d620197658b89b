/*
 * Kinds of output item passed to RGE.WriteFileOPIM by the exporters.
 */
namespace WLM2Entourage
{
    public enum OPIMType
    {
        MBox = 0,
        VCard = 1,
        Text = 2,
        Directory = 3,
        InfoPlis = 4,
        PkgInfo = 5
    }
}
