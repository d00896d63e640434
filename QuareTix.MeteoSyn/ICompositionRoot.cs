/*
 * Container contract: Initialize registers services before Resolve hands out instances.
 */
namespace QuareTix.MeteoSyn
{
    public interface ICompositionRoot
    {
        void Initialize();

        T Resolve<T>();
    }
}
