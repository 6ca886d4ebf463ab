/*
 * Abstract base for versioned API controllers that routes by controller name and resolves the
 * MediatR mediator once, when the controller is built.
 */
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace PaymentNormalization.Api.Controllers
{
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]")]
    public abstract class BaseApiController<T> : ControllerBase
    {
        protected BaseApiController(IServiceProvider serviceProvider)
        {
            Mediator = serviceProvider.GetRequiredService<IMediator>();
        }

        protected IMediator Mediator { get; }
    }
}
