/*
 * Generic persistence contract over any reference-type entity, offering lookup by int or long id,
 * full and paged reads, and add, update and delete in both awaitable and synchronous forms.
 * AddAsync hands the entity back, and the synchronous Update and Delete still take a
 * CancellationToken.
 */
namespace Core.PaymentNormalization.Application.Interfaces
{
    public interface IRepository<TEntity> where TEntity : class
    {
        Task<TEntity> GetByIdAsync(int id, CancellationToken cancellationToken);

        Task<TEntity> GetByIdAsync(long id, CancellationToken cancellationToken);

        Task<IReadOnlyList<TEntity>> GetAllAsync(CancellationToken cancellationToken);

        Task<IReadOnlyList<TEntity>> GetPagedResponseAsync(int pageNumber, int pageSize, CancellationToken cancellationToken);

        Task<TEntity> AddAsync(TEntity entity, CancellationToken cancellationToken);

        Task UpdateAsync(TEntity entity, CancellationToken cancellationToken);

        Task DeleteAsync(TEntity entity, CancellationToken cancellationToken);

        void Update(TEntity entity, CancellationToken cancellationToken);

        void Delete(TEntity entity, CancellationToken cancellationToken);
    }
}
