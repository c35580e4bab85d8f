namespace DlcSupport
{
    /// <summary>
    /// Тип длц контента
    /// </summary>
    public enum DlcType
    {
        /// <summary>
        /// Музыка
        /// </summary>
        Music,
        /// <summary>
        /// HD текстуры
        /// </summary>
        HdTexture,
    }
} ;
