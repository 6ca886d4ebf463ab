/*
 * Model binder that builds DevExtreme load options from query-string values through the library's
 * parser, and always reports success.
 */
using DevExtreme.AspNet.Data;
using Infrastructure.PaymentNormalization.Shared.DevExtreme.AspNet.Data.ResponseModel;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Infrastructure.PaymentNormalization.Shared.Helpers
{
    /// <summary>
    /// Binds DataSourceLoadOptions from the query string (skip, take, requireTotalCount).
    /// </summary>
    public class DataSourceLoadOptionsBinder : IModelBinder
    {
        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            var loadOptions = new DataSourceLoadOptions();
            // The parser asks for each option by key; an absent key gives null, and for a repeated
            // key only the first value is used.
            DataSourceLoadOptionsParser.Parse(loadOptions, key => bindingContext.HttpContext.Request.Query[key].FirstOrDefault());
            bindingContext.Result = ModelBindingResult.Success(loadOptions);
            return Task.CompletedTask;
        }
    }
}
