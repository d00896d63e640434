/*
 * Declares an internal class that has no members, so it holds no state.
 */
namespace Bootstrap {
    internal class StartupBootstrapper {

    }
}
