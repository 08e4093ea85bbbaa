/*
 * Holds quote content in plain objects: QuoteItem is one quote with its display order, id, text,
 * origin and language, and QuotePack holds a pack's metadata and its quotes indexed by quote id.
 */
using UnityEngine;
using System.Collections.Generic;


public class QuoteItem  {
    public int order;
    public string quote;
    public string origin;
    public int quoteID;
    public string lang;
    
    public QuoteItem(int order, int id, string quote, string origin, string lang) {
        this.order = order;
        this.quoteID = id;
        this.quote = quote;
        this.origin = origin;
        this.lang = lang;
    }
}

public class QuotePack  {
    public int order;
    public string title;
    public int packPrice;
    public int packID;
    public string lang;
    
    /// <summary>
    /// Keyed by quoteID, so each id appears once per pack.
    /// </summary>
    Dictionary<int,QuoteItem> items = new Dictionary<int, QuoteItem>();
    
    public QuotePack(int order, int id, string title, int packPrice, string lang) {
        this.order = order;
        this.packID = id;
        this.title = title;
        this.packPrice = packPrice;
        this.lang = lang;
    }
    
    /// <summary>
    /// Adding an item whose id is already present replaces the earlier one.
    /// </summary>
    public void AddQuote(QuoteItem item) {
        items [item.quoteID] = item;
    }
    
    /// <summary>
    /// Builds a new list on each read, ordered as the dictionary enumerates its values.
    /// </summary>
    public List<int> QuoteIDs {
        get {
            List<int> ids = new List<int>();
            foreach( QuoteItem item in items.Values) {
                ids.Add(item.quoteID);
            }
            return ids;
        }
    }
    
    /// <summary>
    /// Returns null for an id that is not in the pack.
    /// </summary>
    public QuoteItem GetQuote(int id) {
        if (items.ContainsKey (id)) {
            return items [id];
        }
        return null;
    }
}
