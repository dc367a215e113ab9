namespace IxreVio.MobileCore.UserInterface
{
    public static class AssemblyInfo
    {
        public static void Preserve()
        {
        }
    }
}
