/*
 * Binds each request to a Response<T> reply; a handler of a wrapped request must return Response
 * of that same T.
 */
using Core.PaymentNormalization.Application.Application;
using MediatR;

namespace Core.PaymentNormalization.Application.Wrappers
{
    public interface IRequestWrapper<T> : IRequest<Response<T>>
    {
    }

    public interface IHandlerWrapper<TIn, TOut> : IRequestHandler<TIn, Response<TOut>> where TIn : IRequestWrapper<TOut>
    {
    }
}
