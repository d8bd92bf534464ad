/*
 * Visitor contract for turning intermediate query elements (select, conditions, operators,
 * order-by) into SQL text, with Setup handing over the StringBuilder and the SqlParameter list
 * that receive the output.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;

namespace Cynevex.Framework.QueryBuilder.Core.Generators
{
    public interface ISqlGenerator
    {
        void Visit(SelectElement element);

        void Visit(InnerConditionElement element);

        void Visit(ConditionElement element);

        void Visit(OperatorElement element);

        void Visit(OrderByElement element);

        /// <summary>
        /// Takes the StringBuilder that collects SQL text and the list that collects SqlParameter
        /// values.
        /// </summary>
        void Setup(StringBuilder builder, IList<SqlParameter> parameterizedValues);
    }
}
