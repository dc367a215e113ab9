namespace IxreVio.MobileCore.SvgImageService
{
    public static class AssemblyInfo
    {
        public static void Preserve() { }
    }
}
