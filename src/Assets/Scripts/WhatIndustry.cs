/// <summary>
/// Industries; each name becomes the folder of that industry's saved files.
/// </summary>
public enum WhatIndustry
{
    Stores,
    Food,
    Sports
}
