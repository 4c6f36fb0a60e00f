using System;
using System.Runtime.InteropServices;

namespace Integration
{
    internal static class ComHelper
    {
        public static bool IsInstalled(string progId)
        {
            var type = Type.GetTypeFromProgID(progId);
            return type != null;
        }

        /// <summary>
        /// Для динамической линковки формул во внешней книге, необходимо сделать следующее:
        /// 1. Сначала закрыть эту книгу
        /// 2. Вызвать этот метод
        /// 3. Открыть эту книгу
        /// </summary>
        public static void CleanComObjects()
        {
            // Up to 101 collect-and-finalize passes run, since finalizing one wrapper can free
            // others; the loop stops early once no COM objects await cleanup.
            const int maxTries = 100;
            int i = maxTries;
            do
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // Breaking here skips further full collections once the runtime reports nothing
                // left to release.
                if (!Marshal.AreComObjectsAvailableForCleanup()) break;
            } while (i-- > 0);
        }

        public static void FreeComObjects(params object[] comObjects)
        {
            foreach (var comObject in comObjects)
            {
                FreeComObject(comObject);
            }
        }

        public static void FreeComObject(object comObject)
        {
            // Null entries are skipped, so callers may pass unassigned objects.
            if (comObject == null) return;

            // Only one reference count is dropped; a wrapper obtained several times stays alive
            // until each is released.
            Marshal.ReleaseComObject(comObject);
        }

        public static bool IsBusyError(COMException ex)
        {
            return IsBusyError(ex.HResult);
        }

        public static bool IsBusyError(int hResult)
        {
            switch (hResult)
            {
                //Фонд данных перенос: "{..} был отклонен"(x32)
                case -2147417846:
                // Ошибка для Excel: "Сервер выполняет вызов"
                case -2147418111:
                //ReportProvider открытие excel: "Вызывающему объекту не удалось получить указатель интерфейса экземпляра класса"
                case -2146777998:
                    return true;
            }
            return false;
        }
    }
}
