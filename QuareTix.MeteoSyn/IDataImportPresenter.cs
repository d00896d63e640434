/*
 * Presenter contract that raises cancel and OK events and returns imported location values as a
 * Maybe, which can be empty.
 */
namespace QuareTix.MeteoSyn
{
    using QuareTix.MeteoSyn.Api;
    using QuareTix.MeteoSyn.Api.Infrastructure;

    public interface IDataImportPresenter
    {
        event DataImportPresenter.InputCancelEventHandler InputCancelClick;
        event DataImportPresenter.InputCorrectEventHandler InputOkClick;

        Maybe<LocationWithMonthlyValues> GetDataImportValues();
    }
}
