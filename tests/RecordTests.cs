/*
 * Uses xUnit and Newtonsoft.Json to check how Account and Channel are read from and written to
 * JSON, and that IdGenerator2 gives strictly rising ids. Account keeps its own values for absent
 * keys and leaves PageIndex and Node out of its output.
 */
namespace SolraRix.Tests
{
    using Newtonsoft.Json;
    using System;
    using Xunit;

    public class RecordTests
    {
        [Fact]
        public void AccountJsonReplacesDefaultsPresentKeepsAbsentAndLeavesOutRuntimeState()
        {
            Account account = JsonConvert.DeserializeObject<Account>("{\"Category\":\"Sales\",\"Status\":0,\"Min\":5}");
            Assert.Equal("Sales", account.Category);
            Assert.Equal(0, account.Status);
            Assert.Equal(5, account.Min);
            // Max, Symbol and BotEngine are absent from the JSON, so the asserted values come from
            // Account itself.
            Assert.Null(account.Max);
            Assert.Equal(361612, account.Symbol);
            Assert.Equal("Botpress", account.BotEngine);

            // Both runtime fields are set first, so their names could only be missing from the
            // JSON because they are skipped.
            account.PageIndex = 3;
            account.Node = new object();
            string json = JsonConvert.SerializeObject(account);
            Assert.DoesNotContain("PageIndex", json);
            Assert.DoesNotContain("Node", json);
        }

        [Fact]
        public void ChannelReadsFromJson()
        {
            // VersionDate has no offset, so it reads as midnight of that date.
            Channel channel = JsonConvert.DeserializeObject<Channel>(
                "{\"Id\":7,\"Nm\":\"Mail\",\"Url\":\"http://localhost/send\",\"VersionName\":\"1.2\",\"VersionDate\":\"2024-05-06T00:00:00\"}");
            Assert.Equal(7, channel.Id);
            Assert.Equal("Mail", channel.Nm);
            Assert.Equal("http://localhost/send", channel.Url);
            Assert.Equal("1.2", channel.VersionName);
            Assert.Equal(new DateTime(2024, 5, 6), channel.VersionDate);
        }

        [Fact]
        public void IdGeneratorGivesDistinctRisingIds()
        {
            // Starting at 0 also requires the first id to be positive.
            long previous = 0;
            for (int i = 0; i < 20000; i++)
            {
                // A repeat or a drop anywhere in the 20000 calls fails the test.
                long id = IdGenerator2.NextId();
                Assert.True(id > previous);
                previous = id;
            }
        }
    }
}
