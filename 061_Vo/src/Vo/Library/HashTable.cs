/*
 * Maps uint keys to uint values in unmanaged buffers: a fixed array of slots plus an overflow area
 * that is chained per slot. Setup must run before AddKeyValuePair and FindValue, because it sizes
 * the six buffers and starts the overflow counter. Both methods hash a key to a slot by the same
 * remainder rule. A key lands in its slot when that slot holds 0; otherwise it goes to the next
 * overflow position, which is pushed onto the front of the slot's chain. The finalizer frees the
 * buffers.
 */
namespace Vo.Library
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.InteropServices;
    using global::System.Text;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using VulcanRTFuncs;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class HashTable
    {
        // Fields
        protected unsafe uint* ptrKeys;
        protected unsafe uint* ptrValues;
        /// <summary>
        /// For each slot, this holds the 1-based overflow position of the newest colliding entry; 0
        /// means the slot has no chain.
        /// </summary>
        protected unsafe uint* ptrLinkTo;
        protected unsafe uint* ptrLinkedKeys;
        protected unsafe uint* ptrLinkedValues;
        /// <summary>
        /// For each overflow entry, this holds the position of the entry added before it on the
        /// same chain; 0 ends the chain.
        /// </summary>
        protected unsafe uint* ptrNextLink;
        protected uint dwNextLinkedPos;
        protected uint dwIndexelements;

        // Methods
        public virtual unsafe void AddKeyValuePair(uint dwKeyValue, uint dwValue)
        {
            // Slots run from 1 to dwIndexelements, and a remainder of 0 means the last slot. With
            // 10 slots, key 25 goes to slot 5 (index 4) and key 30 goes to slot 10.
            uint dwPos = (uint)Functions.Mod(dwKeyValue, this.dwIndexelements);
            if (dwPos == 0u)
            {
                dwPos = this.dwIndexelements;
            }
            uint* pKey = this.ptrKeys + (dwPos - 1);
            if (pKey[0] == 0u)
            {
                pKey[0] = dwKeyValue;
                uint* pValue = this.ptrValues + (dwPos - 1);
                pValue[0] = dwValue;
            }
            else
            {
                // On a collision the new entry becomes the chain head. Starting at position 1, two
                // collisions on one slot leave LinkTo = 2, NextLink[1] = 1 and NextLink[0] = 0.
                uint* pLinkTo = this.ptrLinkTo + (dwPos - 1);
                uint dwPrevPos = pLinkTo[0];
                pLinkTo[0] = this.dwNextLinkedPos;
                uint* pNextLink = this.ptrNextLink + (this.dwNextLinkedPos - 1);
                pNextLink[0] = dwPrevPos;
                uint* pLinkedKey = this.ptrLinkedKeys + (this.dwNextLinkedPos - 1);
                pLinkedKey[0] = dwKeyValue;
                uint* pLinkedValue = this.ptrLinkedValues + (this.dwNextLinkedPos - 1);
                pLinkedValue[0] = dwValue;
        
                (this.dwNextLinkedPos)++;
            }
        }

        public virtual unsafe uint FindValue(uint dwKeyValue)
        {
            uint dwPos = (uint)Functions.Mod(dwKeyValue, this.dwIndexelements);
            if (dwPos == 0u)
            {
                dwPos = this.dwIndexelements;
            }
            // This is returned for a missing key, so a stored value of 0 looks the same as no
            // entry.
            uint dwRetVal = 0u;
            uint* pKey = this.ptrKeys + (dwPos - 1);
            // The slot is checked before the chain, and the chain is walked newest first.
            if (pKey[0] == dwKeyValue)
            {
                uint* pValue = this.ptrValues + (dwPos - 1);
                return pValue[0];
            }
            uint* pLinkTo = this.ptrLinkTo + (dwPos - 1);
            uint dwPrevPos = pLinkTo[0];
            while (dwPrevPos != 0u)
            {
                uint* pLinkedKey = this.ptrLinkedKeys + (dwPrevPos - 1);
                if (pLinkedKey[0] == dwKeyValue)
                {
                    uint* pLinkedValue = this.ptrLinkedValues + (dwPrevPos - 1);
                    dwRetVal = pLinkedValue[0];
                    break;
                }
                uint* pNextLink = this.ptrNextLink + (dwPrevPos - 1);
                dwPrevPos = pNextLink[0];
            }
            return dwRetVal;
        }

        unsafe ~HashTable()
        {
            Functions.MemFree(this.ptrKeys);
            Functions.MemFree(this.ptrValues);
            Functions.MemFree(this.ptrLinkTo);
            Functions.MemFree(this.ptrLinkedKeys);
            Functions.MemFree(this.ptrLinkedValues);
            Functions.MemFree(this.ptrNextLink);
            Functions.UnregisterAxit(this);
        }

        public virtual unsafe void Setup(uint dwMaxElements, uint dwIndexMultiplier)
        {
            // Every buffer, the overflow ones included, gets dwIndexelements uints of 4 bytes
            // each.
            this.dwIndexelements = (dwMaxElements * dwIndexMultiplier);
            this.ptrKeys = (uint*)Functions.MemAlloc(this.dwIndexelements * 4);
            this.ptrValues = (uint*)Functions.MemAlloc(this.dwIndexelements * 4);
            this.ptrLinkTo = (uint*)Functions.MemAlloc(this.dwIndexelements * 4);
            this.ptrLinkedKeys = (uint*)Functions.MemAlloc(this.dwIndexelements * 4);
            this.ptrLinkedValues = (uint*)Functions.MemAlloc(this.dwIndexelements * 4);
            this.ptrNextLink = (uint*)Functions.MemAlloc(this.dwIndexelements * 4);
            this.dwNextLinkedPos = 1;
        }

        // Properties
        public virtual uint Size
        {
            get
            {
                return this.dwIndexelements;
            }
        }
    }
}
