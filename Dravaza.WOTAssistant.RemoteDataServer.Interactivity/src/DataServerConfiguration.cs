/*
 * Groups the values that describe the client to the data server, namely company, product, server,
 * version, portal version and platform, together with the API address settings. Each string setter
 * throws ArgumentException for null, empty or whitespace text. The ApiConfiguration setter throws
 * ArgumentException for null. Getters return null until their setter runs, so a caller has to fill
 * every property before reading it.
 */
using System;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
    internal sealed class DataServerConfiguration : IDataServerConfiguration
    {
        /// <summary>
        /// Holds the address configuration, whose Create methods give the request Uris. It is
        /// exposed through the interface type, so any IDataServerApiConfiguration can be plugged
        /// in.
        /// </summary>
        private IDataServerApiConfiguration _apiConfiguration;
        private string _portalVersion;
        private string _product;
        private string _company;
        private string _version;
        private string _server;
        private string _platform;

        public string Company
        {
            get
            {
                return _company;
            }
            // Whitespace-only text such as "  " is rejected as well as null and "", so a blank
            // value cannot be stored here.
            internal set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("value");
                }
                _company = value;
            }
        }
        public string Product
        {
            get
            {
                return _product;
            }
            internal set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("value");
                }
                _product = value;
            }
        }
        public string Server
        {
            get
            {
                return _server;
            }
            internal set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("value");
                }
                _server = value;
            }
        }
        public string Version
        {
            get
            {
                return _version;
            }
            internal set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("value");
                }
                _version = value;
            }
        }
        public string PortalVersion
        {
            get
            {
                return _portalVersion;
            }
            internal set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("value");
                }
                _portalVersion = value;
            }
        }
        public string Platform
        {
            get
            {
                return _platform;
            }
            internal set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("value");
                }
                _platform = value;
            }
        }
        public IDataServerApiConfiguration ApiConfiguration
        {
            get
            {
                return _apiConfiguration;
            }
            // A null value raises ArgumentException, the same exception type that the string
            // setters use, and the earlier value stays in place.
            internal set
            {
                if (value == null)
                {
                    throw new ArgumentException("value");
                }
                _apiConfiguration = value;
            }
        }
    }
}
