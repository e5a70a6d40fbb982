/*
 * Pairs two endpoints immutably, checking at construction that the first is not a target and the
 * second is a target.
 */
using System;
using System.Text;

namespace JalvoTo.Shared
{
    sealed class EndpointPair
    {
        readonly Endpoint source;
        readonly Endpoint target;

        /// <summary>
        /// Throws ArgumentException for a mismatched pair before either field is assigned, so no
        /// pair with the wrong roles is ever returned.
        /// </summary>
        internal EndpointPair(Endpoint source, Endpoint target)
        {
            if (source.IsTarget)
            {
                throw new System.ArgumentException(StringTable.GetString(38459), StringTable.GetString(38502));
            }

            if (!target.IsTarget)
            {
                throw new System.ArgumentException(StringTable.GetString(38533), StringTable.GetString(38578));
            }


            this.source = source;
            this.target = target;
        }

        internal Endpoint Source
        {
            get { return source; }
        }

        internal Endpoint Target
        {
            get { return target; }
        }
    }
}
