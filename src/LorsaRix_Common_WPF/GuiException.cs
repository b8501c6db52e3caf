/*
 * Keeps one program name, shared process-wide through a static property.
 */
namespace LorsaRix_Common_WPF
{
    public static class GuiException
    {
        public static string ProgramName { get; set; }
    }
}
