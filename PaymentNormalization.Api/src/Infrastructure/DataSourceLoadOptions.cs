/*
 * DevExtreme load-options type that MVC fills through DataSourceLoadOptionsBinder wherever an
 * action takes it.
 */
using DevExtreme.AspNet.Data;
using Infrastructure.PaymentNormalization.Shared.Helpers;
using Microsoft.AspNetCore.Mvc;

namespace Infrastructure.PaymentNormalization.Shared.DevExtreme.AspNet.Data.ResponseModel
{
    [ModelBinder(BinderType = typeof(DataSourceLoadOptionsBinder))]
    public class DataSourceLoadOptions : DataSourceLoadOptionsBase
    {
    }
}
