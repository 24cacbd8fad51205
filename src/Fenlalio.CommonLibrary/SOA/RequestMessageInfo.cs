/*
 * Caller identity sent with service requests, and a wrapper carrying a CustomList of items.
 */
using System;
using Fenlalio.CommonLibrary.Collections;

namespace Fenlalio.CommonLibrary.SOA {
    public class RequestMessageInfo {
        public String ApplicationName { get; set; }
        public String CompanyCode { get; set; }
        public String UserCode { get; set; }
    }

    public class CustomListDataContract<T> {
        public CustomList<T> Items { get; set; }
    }
}
