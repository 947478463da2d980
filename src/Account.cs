/*
 * Holds one account's settings as a mutable record: bot connection fields, SMTP mail fields and
 * HTTP API fields, plus timestamps. The constructor seeds defaults, and Newtonsoft.Json handles
 * every public property except the two marked to be ignored.
 */
namespace SolraRix
{
    using Newtonsoft.Json;
    using System;

    public class Account
    {
        /// <summary>
        /// Category, Status, Symbol and BotEngine start with fixed values. A deserializer that
        /// calls this constructor keeps them for any of these fields absent from the JSON.
        /// </summary>
        public Account()
        {
            Category = "Automation";
            Status = 1;
            Symbol = 361612;
            BotEngine = "Botpress";

        }
        public long Id { get; set; }
        public long TenantId { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string Code { get; set; }
        public string Info { get; set; }
        public int Status { get; set; }
        public int Channel { get; set; }
        /// <summary>
        /// Min and Max are nullable, so an unset limit stays null rather than reading as zero.
        /// </summary>
        public int? Min { get; set; }
        public int? Max { get; set; }
        public string ChannelNm { get; set; }
        public int Symbol { get; set; }
        public string ApiId { get; set; }
        public string ApiClient { get; set; }
        public string ApiSecret { get; set; }
        public string ApiExtra { get; set; }
        public int BotActive { get; set; }
        public string BotName { get; set; }
        public string BotEngine { get; set; }
        public string BotEndpoint { get; set; }
        public string BotChannel { get; set; }
        public string BotUsername { get; set; }
        public string BotPassword { get; set; }
        public string BotOptions { get; set; }
        public string Users { get; set; }
        public string IsSMTP { get; set; }
        public string Host { get; set; }
        public string Port { get; set; }
        public int UseSSL { get; set; }
        public string From { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Provider { get; set; }
        public string BaseUrlApi { get; set; }
        public string EndpointApi { get; set; }
        public string KeyApi { get; set; }
        public string FromApi { get; set; }
        public DateTime In { get; set; }
        public DateTime Up { get; set; }

        /// <summary>
        /// PageIndex and Node are skipped on serialization and left unset on deserialization; Node,
        /// typed object, can hold any value.
        /// </summary>
        [JsonIgnore]
        public int PageIndex { get; set; }

        [JsonIgnore]
        public object Node { get; set; }

    }

}
