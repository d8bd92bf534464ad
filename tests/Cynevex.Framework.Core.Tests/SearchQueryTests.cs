using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Cynevex.Framework.QueryBuilder.Core;
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;
using Xunit;

namespace Cynevex.Framework.Core.Tests
{
    public class SearchQueryTests
    {
        /// <summary>
        /// Person search over dbo.Person and dbo.Country; the column metadata that the database
        /// would give is fixed here.
        /// </summary>
        private sealed class PersonQuery : DynamicSearchQuery
        {
            private readonly PrimaryKeyEntityField _key = new PrimaryKeyEntityField("ID_Person", FieldValueType.Integer, "p", "dbo.Person");

            protected override PrimaryKeyEntityField PrimaryKeyField => _key;

            protected override IList<JoinNode> JoinList => new[]
            {
                JoinNode.CreateDefaultJoinNode("dbo.Country", "c", "p", "LEFT JOIN dbo.Country [c] ON [c].ID_Country = [p].ID_Country"),
                JoinNode.CreateDefaultJoinNode("dbo.Address", "a", "p", "LEFT JOIN dbo.Address [a] ON [a].ID_Person = [p].ID_Person")
            };

            public override IEnumerable<EntityField> RetrieveEntityFields(IEnumerable<string> keys) =>
                new[] { new EntityField("Name", FieldValueType.String, "p", "[dbo].[Person]"), new EntityField("Code", FieldValueType.String, "c", "[dbo].[Country]"),
                        new EntityField("ID_Country", FieldValueType.Integer, "p", "[dbo].[Person]", "c", "[dbo].[Country]") }
                    .Where(field => keys.Contains(field.FieldAlias));

            public BuilderResult Build(string definition, string manipulation = null) => ExecuteQuery(definition, manipulation, null);
        }

        private sealed class ValveQuery : StaticSearchQuery
        {
            protected override FieldValueType PrimaryKeyFieldType => FieldValueType.Integer;

            protected override IList<StaticEntityField> ColumnEntityFields => new[] { new StaticEntityField("Name", FieldValueType.String) };

            protected override void BuildMainSelect(StringBuilder builder, IntermediateQuery query, bool isQuickSearchPresent) =>
                builder.AppendLine("SELECT v.ID_Valve AS RecordID, v.Name FROM dbo.Valve v");

            public BuilderResult Build(string manipulation) => ExecuteQuery(manipulation, null);
        }

        [Fact]
        public void DynamicQueryFromXmlDefinitionGivesSelectWithNeededJoinsAndParameters()
        {
            var result = new PersonQuery().Build(
                "<query><select><column key=\"p_Name\"/><column key=\"c_Code\"/></select>" +
                "<where><condition key=\"c_Code\" searchCondition=\"Equals\" value=\"CZ\"/></where>" +
                "<orderby><orderby key=\"p_Name\" order=\"desc\"/></orderby></query>");

            Assert.Equal(
                "SELECT [p].ID_Person AS RecordID,[p].Name AS p_Name,[c].Code AS c_Code\n" +
                "FROM dbo.Person [p]\n" +
                "LEFT JOIN dbo.Country [c] ON [c].ID_Country = [p].ID_Country\n" +
                " WHERE ([c].Code = @0) AND [p].Active = 1\n" +
                "ORDER BY p_Name DESC\n" +
                "OPTION (OPTIMIZE FOR UNKNOWN);",
                result.SqlQuery.Replace("\r\n", "\n"));
            Assert.Equal("CZ", result.Parameters.Single(p => p.ParameterName == "0").Value);
        }

        [Fact]
        public void UserFilterOnLookupFieldComparesTheDisplayTextAsString()
        {
            var result = new PersonQuery().Build(
                "<query><select><column key=\"p_ID_Country\"/></select></query>",
                "<query><select offset=\"0\" recordNumber=\"10\"/>" +
                "<where><condition key=\"p_ID_Country\" searchCondition=\"Equals\" value=\"Czech Republic\"/></where></query>");

            var parameter = result.Parameters.Single(p => "Czech Republic".Equals(p.Value));
            Assert.Equal(DbType.String, parameter.DbType);
        }

        [Fact]
        public void StaticQueryWithXmlManipulationGivesFilteredPagedSelect()
        {
            var result = new ValveQuery().Build(
                "<query><select offset=\"20\" recordNumber=\"10\"/>" +
                "<where><condition key=\"Name\" searchCondition=\"BeginsWith\" value=\"NV\"/></where>" +
                "<orderby><orderby key=\"Name\"/></orderby></query>");

            Assert.Equal(
                "\n;WITH CTE AS (\n" +
                "SELECT v.ID_Valve AS RecordID, v.Name FROM dbo.Valve v\n" +
                "), FilterCTE AS (\n" +
                "SELECT cte.* FROM CTE cte\n" +
                " WHERE (([cte].Name LIKE (@0 +'%'))))\n" +
                "SELECT cte.*, RecordCountTable.RecordCount FROM FilterCTE cte CROSS JOIN (SELECT COUNT(*) AS RecordCount FROM FilterCTE) AS RecordCountTable\n" +
                "ORDER BY Name\n" +
                "OFFSET @Offset ROWS FETCH NEXT @Count ROWS ONLY\n" +
                "OPTION (OPTIMIZE FOR UNKNOWN);",
                result.SqlQuery.Replace("\r\n", "\n"));
            var parameters = result.Parameters.ToDictionary(p => p.ParameterName, p => p.Value);
            Assert.Equal("NV", parameters["0"]);
            Assert.Equal(20L, parameters["Offset"]);
            Assert.Equal(10L, parameters["Count"]);
        }
    }
}
