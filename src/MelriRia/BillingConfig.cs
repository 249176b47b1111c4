/*
 * Serializable lists of purchase pack identifiers that apply to one platform each. The four lists
 * cover Android, iOS, WebGL and Amazon, and each starts as an empty list rather than null.
 */
using System.Collections.Generic;
using System;

namespace MelriRia
{

    [Serializable()]
    public class BillingConfig
    {

        public List<string> AndroidSpecificPacks = new List<string>();
        public List<string> iOSSpecificPacks = new List<string>();
        public List<string> WebGLSpecificPacks = new List<string>();
        public List<string> AmazonSpecificPacks = new List<string>();

    }
}
