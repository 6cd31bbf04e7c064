/*
 * Serializable record: id, order, and two Img references, image and foreground.
 */
using System;

[Serializable]
public class Level
{
    public int id;
    public int order;
    public Img imageId;
    public Img foregroundId;

    public Level()
    {

    }
}
