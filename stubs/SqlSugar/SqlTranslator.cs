// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

using System.Collections;
using System.Linq.Expressions;
using System.Reflection;

namespace SqlSugar;

/// <summary>
/// 表达式转SQL：生成带参数的SQL文本，表达式从不作为谓词编译执行
/// </summary>
/// <remarks>
/// A member of any lambda parameter is a column, by name, so bodies joined from lambdas with
/// different parameter objects still translate. Parts that use no parameter are evaluated and bound
/// as parameters.
/// </remarks>
internal sealed class SqlTranslator
{
    private readonly List<SugarParameter> _parameters;

    public SqlTranslator(List<SugarParameter> parameters)
    {
        _parameters = parameters;
    }

    /// <summary>
    /// 转换条件表达式
    /// </summary>
    public string Predicate(Expression expression)
    {
        switch (expression)
        {
            case BinaryExpression { NodeType: ExpressionType.AndAlso } and:
                return $"({Predicate(and.Left)} AND {Predicate(and.Right)})";
            case BinaryExpression { NodeType: ExpressionType.OrElse } or:
                return $"({Predicate(or.Left)} OR {Predicate(or.Right)})";
            case BinaryExpression binary when Operators.ContainsKey(binary.NodeType):
                return Compare(binary);
            case UnaryExpression { NodeType: ExpressionType.Not } not:
                return $"NOT ({Predicate(not.Operand)})";
            case UnaryExpression { NodeType: ExpressionType.Convert or ExpressionType.Quote } convert:
                return Predicate(convert.Operand);
            case MethodCallExpression call when UsesParameter(call):
                return Call(call);
            case MemberExpression member when IsColumn(member):
                return $"{Column(member)} = 1";
            case LambdaExpression lambda:
                return Predicate(lambda.Body);
        }

        if (!UsesParameter(expression))
        {
            return Evaluate(expression) is true ? "1 = 1" : "1 = 0";
        }

        throw new NotSupportedException($"Expression is not supported: {expression}");
    }

    /// <summary>
    /// 转换列表达式，返回列名
    /// </summary>
    public string Column(Expression expression)
    {
        expression = StripConvert(expression);
        if (expression is LambdaExpression lambda)
        {
            return Column(lambda.Body);
        }
        if (expression is MemberExpression member && IsColumn(member))
        {
            return EntityMap.Quote(member.Member.Name);
        }
        throw new NotSupportedException($"Expression is not a column: {expression}");
    }

    /// <summary>
    /// 转换成员初始化表达式，返回 "列 = 值" 列表
    /// </summary>
    public List<string> Assignments(LambdaExpression setter)
    {
        if (setter.Body is not MemberInitExpression init)
        {
            throw new NotSupportedException($"SetColumns needs a member initializer: {setter}");
        }

        return init.Bindings
            .Cast<MemberAssignment>()
            .Select(a => $"{EntityMap.Quote(a.Member.Name)} = {Value(a.Expression)}")
            .ToList();
    }

    /// <summary>
    /// 拼接WHERE子句；没有条件时为空
    /// </summary>
    public static string WhereClause(List<string> wheres)
    {
        return wheres.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", wheres);
    }

    /// <summary>
    /// 添加参数，返回参数名
    /// </summary>
    public string AddParameter(object? value)
    {
        var name = $"@_p{_parameters.Count}";
        _parameters.Add(new SugarParameter(name, value));
        return name;
    }

    private static readonly Dictionary<ExpressionType, string> Operators = new()
    {
        [ExpressionType.Equal] = "=",
        [ExpressionType.NotEqual] = "<>",
        [ExpressionType.GreaterThan] = ">",
        [ExpressionType.GreaterThanOrEqual] = ">=",
        [ExpressionType.LessThan] = "<",
        [ExpressionType.LessThanOrEqual] = "<="
    };

    private string Compare(BinaryExpression binary)
    {
        // A comparison with null becomes IS NULL or IS NOT NULL.
        var nullSide = IsNull(binary.Right) ? binary.Left : IsNull(binary.Left) ? binary.Right : null;
        if (nullSide != null && binary.NodeType is ExpressionType.Equal or ExpressionType.NotEqual)
        {
            return $"{Value(nullSide)} IS {(binary.NodeType == ExpressionType.Equal ? "" : "NOT ")}NULL";
        }

        return $"{Value(binary.Left)} {Operators[binary.NodeType]} {Value(binary.Right)}";
    }

    private string Call(MethodCallExpression call)
    {
        var method = call.Method;

        // Column.Contains / StartsWith / EndsWith(text) become LIKE.
        if (method.DeclaringType == typeof(string) && call.Object != null && call.Arguments.Count == 1
            && method.Name is nameof(string.Contains) or nameof(string.StartsWith) or nameof(string.EndsWith))
        {
            var text = Escape(Evaluate(call.Arguments[0])?.ToString() ?? string.Empty);
            var pattern = method.Name switch
            {
                nameof(string.StartsWith) => text + "%",
                nameof(string.EndsWith) => "%" + text,
                _ => "%" + text + "%"
            };
            return $"{Value(call.Object)} LIKE {AddParameter(pattern)} ESCAPE '\\'";
        }

        // list.Contains(column) or Enumerable.Contains(list, column) becomes IN.
        if (method.Name == nameof(Enumerable.Contains))
        {
            var (source, item) = call.Object != null
                ? (call.Object, call.Arguments[0])
                : (call.Arguments[0], call.Arguments[1]);
            var values = ((IEnumerable?)Evaluate(source) ?? Array.Empty<object>()).Cast<object?>().ToList();
            if (values.Count == 0)
            {
                return "1 = 0";
            }
            return $"{Value(item)} IN ({string.Join(", ", values.Select(AddParameter))})";
        }

        // Any method call other than the string LIKE cases and Contains on a collection throws
        // NotSupportedException, while SqlSugar also translates calls such as string.IsNullOrEmpty
        // and its SqlFunc helpers.
        throw new NotSupportedException($"Method is not supported: {call}");
    }

    private string Value(Expression expression)
    {
        expression = StripConvert(expression);
        if (expression is MemberExpression member && IsColumn(member))
        {
            return Column(member);
        }
        if (!UsesParameter(expression))
        {
            return AddParameter(Evaluate(expression));
        }
        throw new NotSupportedException($"Expression is not supported as a value: {expression}");
    }

    private static bool IsColumn(MemberExpression member)
    {
        return StripConvert(member.Expression) is ParameterExpression;
    }

    private bool IsNull(Expression expression)
    {
        return !UsesParameter(expression) && Evaluate(expression) == null;
    }

    private static Expression StripConvert(Expression? expression)
    {
        while (expression is UnaryExpression { NodeType: ExpressionType.Convert or ExpressionType.ConvertChecked } unary)
        {
            expression = unary.Operand;
        }
        return expression!;
    }

    private static string Escape(string text)
    {
        return text.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
    }

    private static object? Evaluate(Expression? expression)
    {
        switch (expression)
        {
            case null:
                return null;
            case ConstantExpression constant:
                return constant.Value;
            case MemberExpression { Member: FieldInfo field } member:
                return field.GetValue(Evaluate(member.Expression));
            case MemberExpression { Member: PropertyInfo property } member:
                return property.GetValue(Evaluate(member.Expression));
            case UnaryExpression { NodeType: ExpressionType.Convert } unary when unary.Type == typeof(object) || Nullable.GetUnderlyingType(unary.Type) == unary.Operand.Type:
                return Evaluate(unary.Operand);
        }

        // Any other value expression (a call, a new list) is compiled once to get its value.
        return Expression.Lambda<Func<object?>>(Expression.Convert(expression, typeof(object))).Compile()();
    }

    private static bool UsesParameter(Expression expression)
    {
        var finder = new ParameterFinder();
        finder.Visit(expression);
        return finder.Found;
    }

    private sealed class ParameterFinder : ExpressionVisitor
    {
        public bool Found { get; private set; }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            Found = true;
            return node;
        }

        protected override Expression VisitLambda<T>(Expression<T> node)
        {
            // Parameters of a nested lambda do not make the outer expression use a row.
            return node;
        }
    }
}
