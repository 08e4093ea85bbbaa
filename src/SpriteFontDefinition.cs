/*
 * Stores a font, its size and line spacing as a Unity asset, and supplies a material that falls
 * back to the font's own when none is assigned. Equality and hashing compare only font, fontSize
 * and lineSpacing, so two definitions with different materials still count as equal.
 */
using UnityEngine;
using System;

[Serializable()]
public class SpriteFontDefinition : ScriptableObject
{
    public int fontSize;
    public Font font;
    public float lineSpacing;

    [SerializeField]
    private Material _material;
    public Material material {
       get {
            // With no material assigned, the font's material is returned, so font must then be
            // set.
            if (_material == null) {
                //return default font material
                return font.material;
            } else {
                return _material;
            }
        }
        set
        {
            _material = value;
        }
    }

    public void Init()
    {
    }


    public override bool Equals(object obj)
    {

        SpriteFontDefinition s = obj as SpriteFontDefinition;
        if ((System.Object)s == null)
        {
            return false;
        }
        // s has the static type SpriteFontDefinition, so this calls the typed overload below.
        if(!Equals(s))
        {
            return false;
        }
        return true;
    }

    public bool Equals(SpriteFontDefinition s)
    {
        if ((object)s == null)
        {
            return false;
        }
        if (font != s.font)
        {
            return false;
        }
        if (lineSpacing != s.lineSpacing) {
            return false;
        }
        if (fontSize != s.fontSize) {
            return false;
        }
        return true;

    }

    public override int GetHashCode()
    {
    // Each field folds in as 31 * hash + field hash; a null font is skipped.
    int hash = 1;
    unchecked {
        int prime = 31;
        hash =  prime * hash + fontSize.GetHashCode() ;
        hash = prime * hash +  lineSpacing.GetHashCode();
        if (font != null)
            hash = prime * hash + font.GetHashCode();
    }
    return hash;
    }
}
