using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using NorriLix.Core.Dtos;
using NorriLix.Server.Data.Entities;

namespace NorriLix.Server.Data.Repositories;

/// <summary>
/// 泛型仓储接口
/// </summary>
public interface IRepository<TEntity> where TEntity : EntityBase
{
    /// <summary>
    /// 根据ID获取实体
    /// </summary>
    /// <param name="id">实体ID</param>
    /// <returns>实体对象</returns>
    Task<TEntity> GetByIdAsync(long id);
    
    /// <summary>
    /// 获取第一条记录
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <returns>实体对象</returns>
    Task<TEntity> GetFirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate);
    
    /// <summary>
    /// 获取实体列表
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <returns>实体列表</returns>
    Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate = null);
    
    /// <summary>
    /// 获取实体查询构建器
    /// </summary>
    /// <returns>查询构建器</returns>
    IQueryable<TEntity> GetQueryable();
    
    /// <summary>
    /// 获取记录总数
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <param name="includeDeleted">是否包含已删除</param>
    /// <returns>记录总数</returns>
    Task<int> CountAsync(Expression<Func<TEntity, bool>> predicate = null, bool includeDeleted = false);
    
    /// <summary>
    /// 是否存在记录
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <returns>是否存在</returns>
    Task<bool> AnyAsync(Expression<Func<TEntity, bool>> predicate);
    
    /// <summary>
    /// 获取实体列表（支持排序、分页）
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <param name="sortExpression">排序表达式</param>
    /// <param name="skip">跳过数量</param>
    /// <param name="take">获取数量</param>
    /// <param name="includeDeleted">是否包含已删除</param>
    /// <returns>实体列表</returns>
    Task<List<TEntity>> QueryAsync(
        Expression<Func<TEntity, bool>> predicate = null,
        Expression<Func<TEntity, object>> sortExpression = null,
        int skip = 0,
        int take = 0,
        bool includeDeleted = false);
    
    /// <summary>
    /// 获取实体列表（支持分页，返回总记录数）
    /// </summary>
    /// <param name="predicate">查询条件</param>
    /// <param name="sortExpression">排序表达式</param>
    /// <param name="skip">跳过数量</param>
    /// <param name="take">获取数量</param>
    /// <param name="includeDeleted">是否包含已删除</param>
    /// <returns>分页结果（实体列表和总记录数）</returns>
    Task<(List<TEntity> Items, int TotalCount)> QueryPagedAsync(
        Expression<Func<TEntity, bool>> predicate = null,
        Expression<Func<TEntity, object>> sortExpression = null,
        int skip = 0,
        int take = 0,
        bool includeDeleted = false);
        
    /// <summary>
    /// 高级查询方法（支持复杂排序和分页）
    /// </summary>
    /// <param name="queryDto">高级查询参数</param>
    /// <returns>分页结果</returns>
    Task<PagedDto<TEntity>> AdvancedQueryAsync(QueryDto queryDto);
}
