/*
 * A step that takes climate data of type T and returns it, reporting failure through Error.
 */
namespace QuareTix.MeteoSyn.Api
{
    public interface IOperation<T>
    {
        T Execute(T climateData);
        bool Error { get; }
    }
}
