/*
 * Base for configuration models that records the state and outcome of the latest retrieval;
 * LastRetrieval stays null until a time is assigned.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class ConfigurationBase
    {
        public ConfigurationState ConfigurationState { get; set; }

        public DateTime? LastRetrieval { get; set; }

        public string LastRetrievalErrorMessage { get; set; }

        public bool WasLastRetrievalSuccess { get; set; }
    }
}
