namespace DlcSupport
{
    /// <summary>
    /// Обратный вызов со значение прогресса
    /// </summary>
    public delegate void DownloadProgress(IDlc dlc, int percent);

    /// <summary>
    /// Обратный вызов на окончание
    /// </summary>
    public delegate void DownloadFinished(IDlc dlc, bool success);

    /// <summary>
    /// Обратный вызов после проверки
    /// </summary>
    public delegate void DownloadStateResult(IDlc dlc, bool downloaded);

    /// <summary>
    /// Предоставляет описание контнента в игре
    /// </summary>
    public interface IDlc
    {
        /// <summary>
        /// Возвращает, активен ли контент
        /// </summary>
        bool IsActive();
        /// <summary>
        /// Включает/выключает контент
        /// </summary>
        void SetActive(bool active);
        /// <summary>
        /// Проверяет есть ли на диске уже скачанный контент
        /// </summary>
        void IsDownloaded(bool fullCheck, DownloadStateResult result);
        /// <summary>
        /// Возвращает имя контента
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Возвращает размер контента в байтах
        /// </summary>
        int Size { get; }
        /// <summary>
        /// Запускает загрузку контента
        /// </summary>
        void Download(DownloadProgress downloadProgress, DownloadFinished downloadFinished);

        /// <summary>
        /// Удаляет ресурс
        /// </summary>
        void Delete();
        /// <summary>
        /// Отменяет закачку
        /// </summary>
        void CancelDownload();
    }
}
