/*
 * From returns one of two cached, already-completed Task<bool> instances instead of allocating a
 * new task per call.
 */
namespace TALMEVIO.PDL;

public static class BoolTask
{
    public static readonly Task<bool> True = Task.FromResult(true);
    public static readonly Task<bool> False = Task.FromResult(false);

    public static Task<bool> From(bool val) => (val ? True : False);
}
