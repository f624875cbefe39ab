/*
 * Holds inspector-assigned fonts and materials for the UI text in regular and large sizes, with
 * black, white and grey materials for each weight; it has no behaviour of its own.
 */
using UnityEngine;
using System;

#pragma warning disable 618,219,168,108,162

[System.Serializable]
public class FontManager : MonoBehaviour{
    public Font boldFont;
    public Font regularFont;
    
    public Font boldFont_large;
    public Font regularFont_large;
    
    public Material boldBlack;
    public Material regularBlack;
    
    public Material boldWhite;
    public Material regularWhite;
    
    public Material boldGrey;
    public Material regularGrey;
    
    public Material boldBlack_large;
    public Material regularBlack_large;
    
    public Material boldWhite_large;
    public Material regularWhite_large;
    
    public Material boldGrey_large;
    public Material regularGrey_large;
    
    /// <summary>
    /// The ampersand has its own low and high fonts, each paired with the matching material below.
    /// </summary>
    public Font ampersandLow;
    public Font ampersandHigh;
    
    public Material ampersandLowMat;
    public Material ampersandHighMat;
    
    public virtual void Main(){
    }
    
    public FontManager(){
    }
    
}
