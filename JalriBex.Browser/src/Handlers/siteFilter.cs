/*
 * Holds one site entry made of a host, a path, a title and a bit field of WhiteListFlag values,
 * where each flag's numeric value is its bit position.
 */
using System;
using JalriBex.Consts;

namespace JalriBex.Browser.Handlers
{
    struct siteFilter
    {
        public String host;
        public String path;
        public int flags;
        public String title;

        public siteFilter(String ahost, String apath, int aflags, String atitle)
        {
            host = ahost;
            path = apath;
            flags = aflags;
            title = atitle;
        }

        public override string ToString()
        {
            return host + path;
        }

        public bool hasFlag(WhiteListFlag checkFlag)
        {
            return siteFilter.checkFlag(flags, checkFlag);
        }

        public static bool checkFlag(int check, WhiteListFlag with)
        {
            // For example, flags 5 (binary 101) checked against a flag of value 2 gives 5 >> 2 =
            // 1, so that flag is set.
            return ((check >> (int)with) & 0x01) == 0x01;
        }
    }
}
