/*
 * Values rise from Verbose (0) to Off (6), following declaration order.
 */
namespace SponsorPay
{
    //
    // SPLogLevel
    //
    // Logger verbosity levels
    //
    public enum SPLogLevel
    {
        Verbose,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
        Off
    }
}
