using System;
using System.Runtime.InteropServices;

namespace Dortabex.GeneralScanner
{
    /// <summary>
    /// Реализует методы сканера по интерфейсу COM.
    /// </summary>
    [Guid("261C2B92-E62A-494E-91CB-0A213264C8F7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGeneralScanner
    {
        /// <summary>
        /// Производит сканирование файла ресурсов или исходного кода.
        /// </summary>
        /// <param name="AParamXMLDocument">Объект XMLDocument с настройками
        /// сканера.</param>
        /// <param name="ACodePage">Кодовая страница. Игнорируется. Используется
        /// только кодовая страница UTF-8.</param>
        /// <param name="ALogXMLDocument">Документ XML, содержащий записи лога сканера.
        /// Присутствует только при возникновении ошибок.</param>
        /// <param name="AOutputXMLDocument">Документ XML, содержащий список записей,
        /// прошедших сканирование.</param>
        [DispId(1)]
        void Scan(ref object AParamXMLDocument, int ACodePage, out object ALogXMLDocument, out object AOutputXMLDocument);
        
        /// <summary>
        /// Производит запуск построения файла локализованных ресурсов.
        /// </summary>
        /// <param name="AParamXMLDocument">Объект XMLDocument с настройками
        /// сканера.</param>
        /// <param name="ACodePage">Кодовая страница. Игнорируется. Используется
        /// только кодовая страница UTF-8.</param>
        /// <param name="ALanguage">Языковый идентификатор построения файла.</param>
        /// <param name="ALogXMLDocument">Документ XML, содержащий записи лога сканера.
        /// Присутствует только при возникновении ошибок.</param>
        [DispId(2)]
        void Build(ref object AParamXMLDocument, int ACodePage, string ALanguage, out object ALogXMLDocument);

        /// <summary>
        /// Возвращает объект с применяемыми настройками сканера по умолчанию.
        /// </summary>
        /// <param name="AResultXMLDocument">Объект XMLDocument с информацией о сканере,
        /// реализующем этот интерфейс.</param>
        [DispId(3)]
        void GetInfo(out object AResultXMLDocument);

        /// <summary>
        /// Запрашивает текущий статус сканера.
        /// </summary>
        /// <param name="AXMLDocument">Объект XMLDocument с текущим статусом сканера.</param>
        [DispId(4)]
        void GetStatus(out object AXMLDocument);

        /// <summary>
        /// Выполняет принудительную остановку текущего процесса сканирования.
        /// </summary>
        [DispId(5)]
        void Cancel();

        /// <summary>
        /// Отображает окно с параметрами сканера.
        /// </summary>
        /// <param name="AParamXMLDocument">Объект XMLDocument с настройками сканера, устанавливаемыми в окне.</param>
        [DispId(6)]
        void ExecuteOptionsDialog(ref object AParamXMLDocument);

        /// <summary>
        /// Возвращает текущий язык пользовательского интерфейса.
        /// </summary>
        [DispId(7)]
        string Get_UILanguage();

        /// <summary>
        /// Устанавливает язык пользовательского интерфейса для последующего использования.
        /// </summary>
        void Set_UILanguage(string Value);
    }

    /// <summary>
    /// Перечисляет статусы сканера.
    /// </summary>
    [ComVisible(false)]
    public enum ScannerStatus
    {
        /// <summary>
        /// Сканер готов к работе.
        /// </summary>
        ssReady,
        
        /// <summary>
        /// Сканер выполняет сканирование.
        /// </summary>
        ssScanning,
        
        /// <summary>
        /// Сканер выполняет построение.
        /// </summary>
        ssBuilding,
        
        /// <summary>
        /// Сканер выполняет остановку.
        /// </summary>
        ssCancelling
    }
}
