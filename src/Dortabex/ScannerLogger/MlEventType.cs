using System.Runtime.InteropServices;

namespace Dortabex.ScannerLogger
{
    /// <summary>
    /// Перечисляет типы событий сканера.
    /// </summary>
    [ComVisible(false)]
    public enum MlEventType
    {
        /// <summary>
        /// Информация.
        /// </summary>
        etInfo,
        
        /// <summary>
        /// Предупреждение.
        /// </summary>
        etWarning,
        
        /// <summary>
        /// Ошибка.
        /// </summary>
        etError,
        
        /// <summary>
        /// Подсказка.
        /// </summary>
        etHint
    }
}
