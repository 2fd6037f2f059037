using Microsoft.Extensions.DependencyInjection;
using SqlSugar;
using NorriLix.Server.Services;

namespace NorriLix.Server.DependencyInjection.Extensions
{
    /// <summary>
    /// IServiceCollection 扩展方法
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// 注册SqlSugar
        /// </summary>
        /// <param name="services">服务集合</param>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="dbType">数据库类型</param>
        /// <returns>服务集合</returns>
        public static IServiceCollection AddSqlSugar(
            this IServiceCollection services, 
            string connectionString, 
            DbType dbType = DbType.SqlServer)
        {
            // Fails at registration time rather than on the first database call.
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException("数据库连接字符串不能为空", nameof(connectionString));
            }

            // The client is not thread-safe, so each scope (each request) gets its own. With
            // IsAutoCloseConnection the connection is closed after each operation rather than held
            // open.
            services.AddScoped<ISqlSugarClient>(provider =>
            {
                var db = new SqlSugarClient(new ConnectionConfig()
                {
                    ConnectionString = connectionString,
                    DbType = dbType,
                    IsAutoCloseConnection = true,
                    InitKeyType = InitKeyType.Attribute,
                    // 优化连接配置
                    MoreSettings = new ConnMoreSettings
                    {
                        IsAutoRemoveDataCache = true,
                        SqlServerCodeFirstNvarchar = true
                    },
                    // 配置实体映射
                    ConfigureExternalServices = new ConfigureExternalServices()
                    {
                        EntityNameService = (type, entity) => {
                            // Only types whose table name is still the class name get the derived
                            // name, for example UserEntity becomes User. Replace removes every
                            // occurrence of "Entity" in the type name, not just a suffix.
                            if (entity.DbTableName == type.Name)
                            {
                                entity.DbTableName = type.Name.Replace("Entity", "");
                            }
                        }
                    }
                });

                // SQL执行日志
                db.Aop.OnLogExecuting = (sql, pars) =>
                {
                    // Every executed statement is written to the console, and parameter values
                    // follow on a separate line.
                    Console.WriteLine("SQL: " + sql);
                    if (pars?.Any() == true)
                    {
                        Console.WriteLine("Parameters: " + string.Join(", ", pars.Select(p => $"{p.ParameterName}={p.Value}")));
                    }
                };

                return db;
            });

            return services;
        }

        /// <summary>
        /// 注册SqlSugar（使用连接配置）
        /// </summary>
        /// <param name="services">服务集合</param>
        /// <param name="config">连接配置</param>
        /// <returns>服务集合</returns>
        public static IServiceCollection AddSqlSugar(
            this IServiceCollection services, 
            ConnectionConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            // The given config is used as is. Only the console SQL logging hook is added on top of
            // it. Each scope gets its own client, as above.
            services.AddScoped<ISqlSugarClient>(provider =>
            {
                var db = new SqlSugarClient(config);

                // SQL执行日志
                db.Aop.OnLogExecuting = (sql, pars) =>
                {
                    Console.WriteLine("SQL: " + sql);
                    if (pars?.Any() == true)
                    {
                        Console.WriteLine("Parameters: " + string.Join(", ", pars.Select(p => $"{p.ParameterName}={p.Value}")));
                    }
                };

                return db;
            });

            return services;
        }

        /// <summary>
        /// 注册批量插入服务
        /// </summary>
        /// <param name="services">服务集合</param>
        /// <returns>服务集合</returns>
        public static IServiceCollection AddBulkInsertService(
            this IServiceCollection services)
        {
            // Scoped, so each request scope gets its own instance, which uses the scope's
            // client.
            services.AddScoped<IBulkInsertService, BulkInsertService>();
            // BulkInsertService needs IHttpContextAccessor.
            services.AddHttpContextAccessor();
            
            return services;
        }

        /// <summary>
        /// 注册NorriLix.Server服务（包含SqlSugar和批量插入）
        /// </summary>
        /// <param name="services">服务集合</param>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="dbType">数据库类型</param>
        /// <returns>服务集合</returns>
        public static IServiceCollection AddNorriLixServer(
            this IServiceCollection services,
            string connectionString,
            DbType dbType = DbType.SqlServer)
        {
            // 注册SqlSugar
            services.AddSqlSugar(connectionString, dbType);
            
            // 注册批量插入服务
            services.AddBulkInsertService();
            
            // Registers the client and then the bulk insert service that depends on it.
            return services;
        }
    }
}
