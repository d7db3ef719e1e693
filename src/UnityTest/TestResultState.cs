/*
 * Outcome states of a test, from Inconclusive (0) to Cancelled (7).
 */
namespace UnityTest
{
    public enum TestResultState 
    {
        Inconclusive,
        NotRunnable,
        Skipped,
        Ignored,
        Success,
        Failure,
        Error,
        Cancelled
    }
}
