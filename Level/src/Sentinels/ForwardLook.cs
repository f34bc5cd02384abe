namespace Sentinels {


    /// <summary>
    /// Values start at 1, so 0 means no direction.
    /// </summary>
    public enum ForwardLook
    {
        lookUp = 1,//вперёд
        lookDown = 2,// назад
        lookRight = 3,// вправо
        lookLeft = 4// влево
    }
}
