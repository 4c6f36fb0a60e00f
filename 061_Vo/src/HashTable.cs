/*
 * Hashes unsigned integer keys to unsigned integer values in six unmanaged buffers of Size entries
 * each. A key's bucket is key mod Size, with 0 mapped to Size. The first key in a bucket fills its
 * primary slots, and any later key takes the next overflow entry, chained from that bucket. Zero
 * marks an empty primary key, the end of a chain and FindValue's not-found result, so stored
 * values are expected to be nonzero. Setup must run before adding or finding.
 */
using Vulcan;

public class HashTable
{
    unsafe protected uint* ptrKeys;
    unsafe protected uint* ptrValues;
    unsafe protected uint* ptrLinkTo;
    unsafe protected uint* ptrLinkedKeys;
    unsafe protected uint* ptrLinkedValues;
    unsafe protected uint* ptrNextLink;    
    /// <summary>
    /// Next free 1-based overflow entry. It starts at 1 and only grows, so at most Size collisions
    /// fit.
    /// </summary>
    protected uint dwNextLinkedPos;    
    protected uint dwIndexelements;

    public virtual unsafe void AddKeyValuePair(uint dwKeyValue, uint dwValue)
    {
        // Example: with 100 buckets, key 250 gives 50 and uses index 49, while key 300 gives 0 and
        // becomes bucket 100 at index 99.
        var nIndex = (uint)VulcanRTFuncs.Functions.Mod((Vulcan.__Usual)dwKeyValue, (Vulcan.__Usual)dwIndexelements);
        if (nIndex == 0)
        {
            nIndex = dwIndexelements;
        }
        if (*(ptrKeys + (nIndex - 1)) == 0)
        {
            *(ptrKeys + (nIndex - 1)) = dwKeyValue;
            *(ptrValues + (nIndex - 1)) = dwValue;
        }
        else
        {
            // New entry must be linked to current entry
            var dwLinkTo = *(ptrLinkTo + (nIndex - 1));
            *(ptrLinkTo + (nIndex - 1)) = dwNextLinkedPos;
            *(ptrNextLink + (dwNextLinkedPos - 1)) = dwLinkTo;
            *(ptrLinkedKeys + (dwNextLinkedPos - 1)) = dwKeyValue;
            *(ptrLinkedValues + (dwNextLinkedPos - 1)) = dwValue;
            dwNextLinkedPos = dwNextLinkedPos + 1;
        }
        return;        
    }
    public virtual uint Size
    {
        get
        {
            var RetValue = (dwIndexelements);
            return (RetValue);
        }
    }
    unsafe ~HashTable()
    {
        VulcanRTFuncs.Functions.MemFree((void*)ptrKeys);
        VulcanRTFuncs.Functions.MemFree((void*)ptrValues);
        VulcanRTFuncs.Functions.MemFree((void*)ptrLinkTo);
        VulcanRTFuncs.Functions.MemFree((void*)ptrLinkedKeys);
        VulcanRTFuncs.Functions.MemFree((void*)ptrLinkedValues);
        VulcanRTFuncs.Functions.MemFree((void*)ptrNextLink);
        VulcanRTFuncs.Functions.UnregisterAxit(this);
    }
    public virtual unsafe void Setup(uint dwMaxElements, uint dwIndexMultiplier)
    {        
        this.dwIndexelements = dwMaxElements * dwIndexMultiplier;
        ptrKeys = (uint*)VulcanRTFuncs.Functions.MemAlloc(this.dwIndexelements * 4);
        ptrValues = (uint*)VulcanRTFuncs.Functions.MemAlloc(this.dwIndexelements * 4);
        ptrLinkTo = (uint*)VulcanRTFuncs.Functions.MemAlloc(this.dwIndexelements * 4);
        ptrLinkedKeys = (uint*)VulcanRTFuncs.Functions.MemAlloc(this.dwIndexelements * 4);
        ptrLinkedValues = (uint*)VulcanRTFuncs.Functions.MemAlloc(this.dwIndexelements * 4);
        ptrNextLink = (uint*)VulcanRTFuncs.Functions.MemAlloc(this.dwIndexelements * 4);
        dwNextLinkedPos = 1;
    }

    public virtual unsafe uint FindValue(uint dwKeyValue)
    {
        var RetValue = default(uint);
        var nIndex = (uint)VulcanRTFuncs.Functions.Mod((Vulcan.__Usual)dwKeyValue, (Vulcan.__Usual)dwIndexelements);
        if (nIndex == 0)
        {
            nIndex = dwIndexelements;
        }
        // A key in its home slot is matched before any chain entry.
        if (*((ptrKeys + (nIndex - 1))) == dwKeyValue)
        {
            RetValue = *((ptrValues + (nIndex - 1)));
        }
        else
        {
            // Search the linked entries
            var dwLinked = *((ptrLinkTo + (nIndex - 1)));
            while (dwLinked != 0)
            {
                if (*((ptrLinkedKeys + (dwLinked - 1))) == dwKeyValue)
                {
                    RetValue = *(ptrLinkedValues + (dwLinked - 1));
                    break;
                }
                dwLinked = *(ptrNextLink + (dwLinked - 1));
            }
        }
        return (RetValue);
    }
}
