using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torvoza.Wpf
{
    /// <summary>
    /// Attached properties for a TextBox holding a number. A mask other than the empty string hooks
    /// typing, key, paste and focus handlers, and the text is then kept as the masked value. Group
    /// separator, decimal separator and minus sign always come from the current culture.
    /// </summary>
    public class TextBoxMaskBehavior
    {
        #region Properties
        /// <summary>
        /// Chooses which typed characters pass and how text is parsed. For Integer and Double it
        /// also sets the range clamped to when a limit is NaN.
        /// </summary>
        public enum ValueTypes
        {
            /// <summary>
            /// Не числовое значение
            /// </summary>
            NoNumeric,
            /// <summary>
            /// Целое число
            /// </summary>
            Integer,
            /// <summary>
            /// Число с плавающей запятой
            /// </summary>
            Double
        }

        /// <summary>
        /// Атрибут Минимальное значение
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.RegisterAttached(
            "MinimumValue", typeof(double), typeof(TextBoxMaskBehavior),
            new FrameworkPropertyMetadata(double.NaN, MinimumValueChangedCallback));

        /// <summary>
        /// NaN, the default, means no lower limit. ValidateLimits then falls back to the range of
        /// the value type.
        /// </summary>
        public static double GetMinimumValue(DependencyObject obj)
        {
            return (double)obj.GetValue(MinimumValueProperty);
        }
        public static void SetMinimumValue(DependencyObject obj, double value)
        {
            obj.SetValue(MinimumValueProperty, value);
        }

        /// <summary>
        /// Аттрибут Максимальное значение
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.RegisterAttached(
           "MaximumValue", typeof(double), typeof(TextBoxMaskBehavior),
           new FrameworkPropertyMetadata(double.NaN, MaximumValueChangedCallback));

        /// <summary>
        /// NaN, the default, means no upper limit. ValidateLimits then falls back to the range of
        /// the value type.
        /// </summary>
        public static double GetMaximumValue(DependencyObject obj)
        {
            return (double)obj.GetValue(MaximumValueProperty);
        }
        public static void SetMaximumValue(DependencyObject obj, double value)
        {
            obj.SetValue(MaximumValueProperty, value);
        }


        /// <summary>
        /// Аттрибут Максимальное количество знаков
        /// </summary>
        public static readonly DependencyProperty MaximumLengthProperty = DependencyProperty.RegisterAttached(
            "MaximumLength", typeof(int), typeof(TextBoxMaskBehavior),
            new FrameworkPropertyMetadata(int.MaxValue, MaximumLengthChangedCallback));

        /// <summary>
        /// int.MaxValue by default. Typing counts the masked text without group separators; paste
        /// and validation count the trimmed raw text.
        /// </summary>
        public static int GetMaximumLength(DependencyObject obj)
        {
            return (int)obj.GetValue(MaximumLengthProperty);
        }
        public static void SetMaximumLength(DependencyObject obj, int value)
        {
            obj.SetValue(MaximumLengthProperty, value);
        }

        /// <summary>
        /// Аттрибут Маска
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.RegisterAttached(
            "Mask", typeof(string), typeof(TextBoxMaskBehavior),
            new FrameworkPropertyMetadata(MaskChangedCallback));

        /// <summary>
        /// The mask is wrapped in braces as a composite format item, so it must carry the argument
        /// index. With mask "0:N2", "," as group and "." as decimal separator, 1234.5 shows as
        /// "1,234.50".
        /// </summary>
        public static string GetMask(DependencyObject obj)
        {
            return (string)obj.GetValue(MaskProperty);
        }
        public static void SetMask(DependencyObject obj, string value)
        {
            obj.SetValue(MaskProperty, value);
        }

        /// <summary>
        /// Аттрибут Тип числового значения
        /// </summary>
        public static readonly DependencyProperty ValueTypeProperty = DependencyProperty.RegisterAttached(
            "ValueType", typeof(ValueTypes), typeof(TextBoxMaskBehavior),
            new FrameworkPropertyMetadata(ValueTypeChangedCallback));

        /// <summary>
        /// Without an explicit value this is NoNumeric, the first member.
        /// </summary>
        public static ValueTypes GetValueType(DependencyObject obj)
        {
            return (ValueTypes)obj.GetValue(ValueTypeProperty);
        }
        public static void SetValueType(DependencyObject obj, ValueTypes value)
        {
            obj.SetValue(ValueTypeProperty, value);
        }
        #endregion

        #region Attached Properties

        /// <summary>
        /// Обработчик аттрибута Минимальное значение
        /// </summary>
        private static void MinimumValueChangedCallback(DependencyObject d, 
            DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = d as TextBox;
            ValueTypes valueType = GetValueType(tb);
            double min = GetMinimumValue(tb);

            // Equals treats NaN as equal to NaN, unlike ==, so an unset limit skips the range
            // check.
            if (!min.Equals(double.NaN))
            {
                // The check uses the ValueType in force right now. A limit set before ValueType is
                // checked against the earlier type, and NoNumeric checks nothing.
                switch (valueType)
                {
                    case ValueTypes.Integer:
                        if(min < Convert.ToDouble(int.MinValue))
                            throw new ArgumentOutOfRangeException("Overflow, minimum: " + int.MinValue.ToString());
                        break;
                    case ValueTypes.Double:
                        // Double limits are held to ±1.7976931348623156e+306, the same bound
                        // ValidateLimits clamps to when no limit is set.
                        if (min < -1.7976931348623156e+306)
                            throw new ArgumentOutOfRangeException("Overflow, minimum: " + (-1.7976931348623156e+306).ToString());
                        break;
                }
            }
            // Re-validates the current text so it obeys the new limit at once.
            ValidateTextBox(tb);
        }

        /// <summary>
        /// Обработчик аттрибута Максимальное значение
        /// </summary>
        private static void MaximumValueChangedCallback(DependencyObject d, 
            DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = d as TextBox;
            ValueTypes valueType = GetValueType(tb);
            // The variable min here holds the maximum.
            double min = GetMaximumValue(tb);

            if (!min.Equals(double.NaN))
            {
                switch (valueType)
                {
                    case ValueTypes.Integer:
                        if (min > Convert.ToDouble(int.MaxValue))
                            throw new ArgumentOutOfRangeException("Overflow, maximum: " + int.MaxValue.ToString());
                        break;
                    case ValueTypes.Double:
                        if (min > 1.7976931348623156e+306)
                            throw new ArgumentOutOfRangeException("Overflow, maximum: " + 1.7976931348623156e+306.ToString());
                        break;
                }
            }
            ValidateTextBox(tb);
        }
              
        /// <summary>
        /// Обработчик аттрибута Максимальное количество знаков
        /// </summary>
        private static void MaximumLengthChangedCallback(DependencyObject d, 
            DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = d as TextBox;
            ValidateTextBox(tb);
        }

        /// <summary>
        /// Обработчик аттрибута Маска
        /// </summary>
        private static void MaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
             if (d is TextBox)
            {
                (d as TextBox).PreviewTextInput -= TextBox_PreviewTextInput;
                (d as TextBox).TextChanged -= TextBox_TextChanged;
                (d as TextBox).PreviewKeyDown -= TextBox_PreviewKeyDown;
                (d as TextBox).GotKeyboardFocus -= _TextBox_GotKeyboardFocus;
                DataObject.RemovePastingHandler((d as TextBox), TextBoxPastingEventHandler);
            }

            if (!(d is TextBox))
                return;

            TextBox tb = d as TextBox;
            if (tb == null)
            {
                return;
            }

            // Handlers are attached only when the new mask is neither null nor the empty string.
            if (!string.IsNullOrEmpty((string)e.NewValue))
            {
                tb.PreviewTextInput += TextBox_PreviewTextInput;
                tb.TextChanged += TextBox_TextChanged;
                tb.PreviewKeyDown += TextBox_PreviewKeyDown;
                tb.GotKeyboardFocus += _TextBox_GotKeyboardFocus;
                DataObject.AddPastingHandler(tb, TextBoxPastingEventHandler);
            }
            // Setting Text inside ValidateTextBox raises TextChanged, which applies the mask to
            // the validated number.
            ValidateTextBox(tb);
        }
       
        /// <summary>
        /// Обработчик аттрибута Тип числового значения
        /// </summary>
        private static void ValueTypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidateTextBox((TextBox)d);
        }
        #endregion

        #region TextBox handlers

        /// <summary>
        /// Метод обрабатывающий события передачи фокуса на элемент управления
        /// </summary>
        /// <param name="sender">Текстовое поле отправляющее событие</param>
        /// <param name="e">Передаваемый параметр</param>
        private static void _TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Puts the caret just before the decimal separator, so typing edits the whole part.
            // With no separator, the caret goes to the end.
            TextBox tb = (TextBox)sender;
            if (tb.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                tb.CaretIndex = tb.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            else
                tb.CaretIndex = tb.Text.Length;
        }

        /// <summary>
        /// Метод обрабатывающий события нажатия клавиш
        /// </summary>
        /// <param name="sender">Текстовое поле отправляющее событие</param>
        /// <param name="e">Передаваемый параметр</param>
        private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = (TextBox)sender;

            // In a read-only box every key is swallowed, arrows and Tab included.
            if (tb.IsReadOnly)
            {
                e.Handled = true;
                return;
            }

            // Если тип значения числа то запрещаем вводить пробел (пробел печатает разделитель групп)
            if (ValueTypes.NoNumeric != GetValueType(tb) && Key.Space == e.Key)
            {
                e.Handled = true;
                return;
            }

            // Backspace and Delete are done by hand on text stripped of group separators. The mask
            // then puts separators back, so the caret is placed by counting characters from the
            // end (sizeAfter) rather than from the start.
            if (Key.Back == e.Key)
            {
                /* Backspace
                 * */
                // Если выделение не выбрано и курсор не в начале строки
                if (tb.SelectionLength == 0 && 0 < tb.CaretIndex)
                {
                    // Если курсор перед десятичным разделителем
                    if (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == tb.Text.Substring(tb.CaretIndex - 1, 1))
                    {
                        // Просто перемещаем курсор
                        tb.CaretIndex -= 1;
                        // A single Backspace never removes the decimal separator. The caret only
                        // steps left over it.
                        e.Handled = true;
                        return;
                    }
                    // Если текст содержит десятичный разделитель и курсор после разделителя
                    else if (tb.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) &&
                        tb.CaretIndex > tb.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + 1)
                    {
                        // Запоминаем позицию
                        int currentPos = tb.CaretIndex;
                        // Удаляем символ слева
                        tb.Text = tb.Text.Substring(0, tb.CaretIndex - 1) + tb.Text.Substring(tb.CaretIndex) + "0";
                        // Перемещаем курсор
                        tb.CaretIndex = currentPos - 1;

                        // Appending "0" keeps the count of fraction digits. With "." as separator
                        // and the caret after the 5 in "1.25", the text becomes "1.20" with the
                        // caret after the 2.
                        e.Handled = true;
                        return;
                    }
                }

                // Во всех остальных случаях обрабатываем вручную
                if (tb.CaretIndex <= 0)
                {
                    // At the start of the text this is left to the TextBox.
                    return;
                }
                // Если выбран диапазон символов
                else if (0 < tb.SelectionLength)
                {
                    // Определяем позицию начала выделения
                    int pos = tb.SelectionStart;
                    // Размер строки после выделения
                    int sizeAfter = tb.Text.Length - pos - tb.SelectionLength;

                    // Текст до начала выделения
                    string textBefore = tb.Text.Substring(0, pos);
                    // ... без разделителей групп
                    string textBeforeWithoutGroupSymbols =
                        textBefore.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст выделения
                    string textSelected = tb.Text.Substring(pos, tb.SelectionLength);
                    // ... без разделителей групп
                    string textSelectedWithoutGroupSymbols =
                        textSelected.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст textBox-а полностью
                    string textResult = tb.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст textBox-а с учетом удаления выделенной области
                    textResult = textResult.Substring(0, pos - (textBefore.Length - textBeforeWithoutGroupSymbols.Length)) +
                        (textSelectedWithoutGroupSymbols.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)  ?
                        NumberFormatInfo.CurrentInfo.NumberDecimalSeparator : string.Empty) +
                        textResult.Substring(pos - (textBefore.Length - textBeforeWithoutGroupSymbols.Length) +
                        tb.SelectionLength - (textSelected.Length - textSelectedWithoutGroupSymbols.Length));
                    // If the selection held the decimal separator, it is put back. Selecting
                    // "34.5" in "1,234.56" gives "12.6", because positions in the raw text are
                    // shifted left by the group separators before them.
                    tb.Text = textResult;

                    // Перемещаем курсор
                    if (textSelectedWithoutGroupSymbols.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                    {
                        pos = tb.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                    }
                    else
                    {
                        // Counting from the end keeps the caret in place when the mask adds or
                        // drops group separators in front of it.
                        pos = tb.Text.Length - sizeAfter;
                    }
                    // Formatting can leave the text shorter than sizeAfter.
                    if (pos < 0)
                        pos = 0;
                    tb.CaretIndex = pos;
                    e.Handled = true;
                    return;
                }
                // Если курсор не выделяет ничего
                {
                    // Определяем позицию курсора
                    int pos = tb.CaretIndex;
                    // Размер строки после выделения
                    int sizeAfter = tb.Text.Length - pos;

                    // Текст до курсора
                    string textBefore = tb.Text.Substring(0, pos);
                    // ... без разделителей групп
                    string textBeforeWithoutGroupSymbols =
                        textBefore.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст textBox-а полностью
                    string textResult = tb.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст textBox-а с учетом удаления выделенной области
                    textResult = textResult.Substring(0, pos - (textBefore.Length - textBeforeWithoutGroupSymbols.Length) - 1) +
                        textResult.Substring(pos - (textBefore.Length - textBeforeWithoutGroupSymbols.Length));
                    // Removes the character left of the caret in the ungrouped text. If that
                    // character is a group separator, the digit before it goes instead, so
                    // Backspace right after the "," in "1,234" gives "234".
                    tb.Text = textResult;

                    // Перемещаем курсор
                    pos = tb.Text.Length - sizeAfter;
                    if (pos < 0)
                        pos = 0;
                    tb.CaretIndex = pos;

                    e.Handled = true;
                    return;
                }
            }
            else if (Key.Delete == e.Key)
            {
                /*
                 * Delete
                 * */
                if (tb.SelectionLength == 0 && tb.CaretIndex < tb.Text.Length)
                {
                    // Если курсор перед десятичным разделителем
                    if (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == tb.Text.Substring(tb.CaretIndex, 1))
                    {
                        // Просто перемещаем курсор
                        tb.CaretIndex += 1;
                        // Delete steps over the decimal separator instead of erasing it.
                        e.Handled = true;
                        return;
                    }
                    // Если текст содержит десятичный разделитель и курсор после разделителя
                    else if (tb.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) &&
                        tb.CaretIndex > tb.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                    {
                        // Запоминаем позицию
                        int currentPos = tb.CaretIndex;
                        // Удаляем символ справа
                        tb.Text = tb.Text.Substring(0, currentPos) + tb.Text.Substring(currentPos + 1) + "0";
                        // Перемещаем курсор
                        tb.CaretIndex = currentPos;

                        // In the fraction, later digits shift left and "0" is padded. Delete
                        // before the 2 in "1.25" gives "1.50".
                        e.Handled = true;
                        return;
                    }
                }

                // Во всех остальных случаях обрабатываем вручную
                if (0 < tb.SelectionLength)
                {
                    /* 
                     * Delete для выделенной области
                     * */

                    // Определяем позицию начала выделения
                    int pos = tb.SelectionStart;
                    // Размер строки после выделения
                    int sizeAfter = tb.Text.Length - pos - tb.SelectionLength;

                    // Текст до начала выделения
                    string textBefore = tb.Text.Substring(0, pos);
                    // ... без разделителей групп
                    string textBeforeWithoutGroupSymbols =
                        textBefore.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст выделения
                    string textSelected = tb.Text.Substring(pos, tb.SelectionLength);
                    // ... без разделителей групп
                    string textSelectedWithoutGroupSymbols =
                        textSelected.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст textBox-а полностью
                    string textResult = tb.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст textBox-а с учетом удаления выделенной области
                    textResult = textResult.Substring(0, pos - (textBefore.Length - textBeforeWithoutGroupSymbols.Length)) +
                        (textSelectedWithoutGroupSymbols.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) ?
                        NumberFormatInfo.CurrentInfo.NumberDecimalSeparator : string.Empty) +
                        textResult.Substring(pos - (textBefore.Length - textBeforeWithoutGroupSymbols.Length) +
                        tb.SelectionLength - (textSelected.Length - textSelectedWithoutGroupSymbols.Length));
                    // A text holding only the separator becomes empty, and TextChanged's RunMask
                    // turns it into a formatted 0.
                    textResult = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == textResult ? string.Empty : textResult;
                    tb.Text = textResult;

                    // Перемещаем курсор
                    if (textSelectedWithoutGroupSymbols.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                    {
                        pos = tb.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                    }
                    else
                    {
                        pos = tb.Text.Length - sizeAfter;
                    }
                    if (pos < 0)
                        pos = 0;
                    tb.CaretIndex = pos;
                    e.Handled = true;
                    return;
                }
                else if (tb.CaretIndex < tb.Text.Length)
                {
                    /*
                     * Delete для единого символа
                     * */

                    // Определяем позицию начала выделения
                    int pos = tb.CaretIndex;
                    // Размер строки после выделения
                    int sizeAfter = tb.Text.Length - pos - 1;

                    // With the caret before a group separator, the digit after it is removed:
                    // "1,234" with the caret after the 1 gives "134". The dropped separator is
                    // also taken out of sizeAfter.
                    if (NumberFormatInfo.CurrentInfo.NumberGroupSeparator ==
                        tb.Text.Substring(pos, 1))
                    {
                        // Если на второй удаляемый символ - разделитель групп
                        sizeAfter -= 1;
                    }

                    // Текст до курсора
                    string textBefore = tb.Text.Substring(0, pos);
                    // ... без разделителей групп
                    string textBeforeWithoutGroupSymbols =
                        textBefore.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст textBox-а полностью
                    string textResult = tb.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                    // Текст textBox-а с учетом удаления выделенной области
                    textResult = textResult.Substring(0, pos - (textBefore.Length - textBeforeWithoutGroupSymbols.Length)) +
                        textResult.Substring(pos - (textBefore.Length - textBeforeWithoutGroupSymbols.Length) + 1);
                    tb.Text = textResult;

                    // Перемещаем курсор
                    pos = tb.Text.Length - sizeAfter;
                    if (pos < 0)
                        pos = 0;
                    tb.CaretIndex = pos;

                    e.Handled = true;
                    return;
                }
            }
            // All other keys go on to the TextBox.
            e.Handled = false;
        }

        /// <summary>
        /// Метод обрабатывающий события изменения текста в текстовом поле
        /// </summary>
        /// <param name="sender">Текстовое поле отправляющее событие</param>
        /// <param name="e">Передаваемый параметр</param>
        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;

            // String.Replace throws on an empty search string, so a culture without a group
            // separator gets no reformatting here.
            if (GetMask(tb).Length == 0 || string.IsNullOrEmpty(NumberFormatInfo.CurrentInfo.NumberGroupSeparator))
            {
                return;
            }
            string text = tb.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);
            // The nested TextChanged ends once formatting yields the same string, since assigning
            // the current Text changes nothing.
            tb.Text = RunMask(tb, text);
            e.Handled = true;
        }

        /// <summary>
        /// Метод реализующий применения маски к строке
        /// </summary>
        /// <param name="textBox">Текстовое поле в котором будет осуществлен ввод</param>
        /// <param name="text">Текст вводимый в поле</param>
        /// <returns></returns>
        private static string RunMask(TextBox textBox, string text)
        {
            // Получили маску для форматирования
            string mask = GetMask(textBox);
            // Получили тип значения
            ValueTypes vt = GetValueType(textBox);

            // Если маска для форматирования не указана - возвращаем исходный текст
            if (mask.Length == 0)
                return text;

            // Если исходны текст нулевой длины - устанавливаем в 0
            if (text.Length == 0)
                text = "0";

            // Объект для формитирования в нужно значение
            object param;
            //проверка на тип значения
            if (vt.Equals(ValueTypes.Integer))
            {
                // TryParse leaves 0 on failure, so after the message the field shows a formatted
                // 0. NumberStyles.Any admits currency symbols, parentheses and exponents. For int,
                // a fraction passes only when it is all zeros.
                int intValue = 0;
                //если не числовое значение
                if (!int.TryParse(text.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out intValue))
                {
                    string Error = "Error during value conversion: value - " + text.Trim();                    
                    MessageBox.Show(Error);                   
                }
                param =intValue;
            }
            else if (vt.Equals(ValueTypes.Double))
            {
                double doubleValue = 0;
                if (!double.TryParse(text.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out doubleValue))
                {
                    string Error = "Error during value conversion: value - " + text.Trim();                   
                    MessageBox.Show(Error);
                }
                param = doubleValue;
            }
            else
            {
                // NoNumeric formats the trimmed string itself.
                param = text.Trim();
            }

            //форматируем
            return string.Format("{" + mask + "}", param);
        
        }

        /// <summary>
        /// Метод проверки текста на соответствие маске
        /// </summary>
        /// <param name="textBox"></param>
        private static void ValidateTextBox(TextBox textBox)
        {
            // With an empty mask the text is left alone. Otherwise, text that fails ValidateValue
            // becomes empty.
            if (string.Empty != GetMask(textBox))
                textBox.Text = ValidateValue(GetValueType(textBox),
                                textBox.Text, GetMinimumValue(textBox), GetMaximumValue(textBox), GetMaximumLength(textBox));
        }

        /// <summary>
        /// Метод проверки вставляемого текста
        /// </summary>
        /// <param name="sender">Текстовое поле отправляющее событие</param>
        /// <param name="e">Буфер с вставляемым текстом</param>
        private static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // A valid paste replaces the whole field rather than inserting at the caret. A null,
            // invalid or out-of-length paste leaves the field unchanged. The paste
            // command is cancelled in every case.
            string pastedText = e.DataObject.GetData(typeof(string)) as string;

            pastedText = ValidateValue(GetValueType(textBox), pastedText, 
                        GetMinimumValue(textBox), GetMaximumValue(textBox), GetMaximumLength(textBox));
            if (!string.IsNullOrEmpty(pastedText))
            {
                textBox.Text = pastedText;
            }

            e.CancelCommand();
            e.Handled = true;
        }

        /// <summary>
        /// Метод обработки ввода текста в соответствии с маской
        /// </summary>
        /// <param name="sender">Текстовое поле отправляющее событие</param>
        /// <param name="e">Передаваемый параметр</param>
        private static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Every character goes through here and is marked Handled, so the TextBox never
            // inserts text by itself.
            TextBox tb = (TextBox)sender;

            // Проверяем соответствие вводимых симоволов типу значения
            bool isSymbolValid = IsSymbolValid(e.Text, GetValueType(tb));
            // Флаг вводимого символа
            bool isAttendSymbol = false;
            // Возвращать в конце на первую позицию разделителя
            bool isReturnSeparatorPosition = false;
            if (isSymbolValid)
            {
                // Значение для конвертирования
                string valueForConvert = tb.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);
                // Значение для установки поля
                string valueForSet = string.Empty;
                // Обработано введенное значение
                bool processedInputValue = false;
                // Опеределяем сколько символов после курсора
                int currentPos = tb.CaretIndex;
                int sizeAfter = 0;

                // Typing the decimal separator changes no digits. It only puts the caret right
                // after the existing separator. With no separator present, IndexOf gives -1, so
                // sizeAfter is the whole length.
                if (e.Text == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                {
                    /*
                     * Ввод запятой как разделителя дробной части
                     * */
                    // Определяем сколько символов после десятичного разделителя
                    int indexDecimalSeparator = tb.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + 1;
                    sizeAfter = tb.Text.Length - indexDecimalSeparator;

                    // Формируем новое значение для сеттинга поля
                    valueForSet = valueForConvert;

                    // Входное значение обработано
                    processedInputValue = true;
                }

                // The minus sign toggles the sign wherever the caret is.
                if (!processedInputValue && e.Text == NumberFormatInfo.CurrentInfo.NegativeSign)
                {
                    /*
                     * Ввод знака "Минус"
                     * */

                    // Определяем знак строки и удаляем или добавляем знак
                    if (tb.Text.Contains(NumberFormatInfo.CurrentInfo.NegativeSign))
                    {
                        // sizeAfter is measured from the caret, so the caret keeps its distance
                        // from the end.
                        sizeAfter = tb.Text.Length - currentPos;
                        valueForSet = valueForConvert.Replace(NumberFormatInfo.CurrentInfo.NegativeSign, string.Empty);
                    }
                    else
                    {
                        sizeAfter = tb.Text.Length - currentPos;
                        valueForSet = NumberFormatInfo.CurrentInfo.NegativeSign + valueForConvert;
                    }

                    // Входное значение обработана
                    processedInputValue = true;
                }

                if (!processedInputValue)
                {
                    /*
                     * Любой другой символ кроме запятой и знака "Минус"
                     * */

                    isAttendSymbol = true;

                    // The typed character replaces the selection. A decimal separator inside the
                    // selection is kept after it, and the caret returns to that separator at the
                    // end.
                    if (0 < tb.SelectionLength)
                    {
                        /*
                         * Введен столчец вместо существующего значения
                         */

                        // Определяем позицию начала выделения
                        int posBegin = tb.SelectionStart;
                        // Размер строки после выделения
                        sizeAfter = tb.Text.Length - posBegin - tb.SelectionLength;

                        // Текст до начала выделения
                        string textBefore = tb.Text.Substring(0, posBegin);
                        // ... без разделителей групп
                        string textBeforeWithoutGroupSymbols =
                            textBefore.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                        // Текст выделения
                        string textSelected = tb.Text.Substring(posBegin, tb.SelectionLength);
                        // ... без разделителей групп
                        string textSelectedWithoutGroupSymbols =
                            textSelected.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                        // Вводимый символ без разделителей групп
                        string inputSymbolWithoutGroupSymbols =
                            e.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                        // Текст textBox-а полностью
                        valueForSet = valueForConvert.Substring(0, posBegin - (textBefore.Length - textBeforeWithoutGroupSymbols.Length)) +
                            inputSymbolWithoutGroupSymbols +
                            (textSelectedWithoutGroupSymbols.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) ?
                            NumberFormatInfo.CurrentInfo.NumberDecimalSeparator : string.Empty) +
                            valueForConvert.Substring(posBegin - (textBefore.Length - textBeforeWithoutGroupSymbols.Length) +
                            tb.SelectionLength - (textSelected.Length - textSelectedWithoutGroupSymbols.Length));

                        // Если выделенная область содержит разделитель целой и дробной части
                        if (textSelectedWithoutGroupSymbols.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                            isReturnSeparatorPosition = true;
                    }
                    else
                    {
                        // Вводимый символ
                        // Определяем сколько символов после курсора
                        int posBegin = tb.CaretIndex;
                        sizeAfter = tb.Text.Length - posBegin;

                        // A group separator right after the caret is not counted. Typing 5 after
                        // the 1 in "1,234" gives "15,234" with the caret after ",", ready for the
                        // next digit.
                        if (0 < sizeAfter && NumberFormatInfo.CurrentInfo.NumberGroupSeparator ==
                            tb.Text.Substring(posBegin, 1))
                        {
                            // Если на второй позиций печатается разделитель групп
                            sizeAfter -= 1;
                        }

                        string textBefore = tb.Text.Substring(0, posBegin);
                        // ... без разделителей групп
                        string textBeforeWithoutGroupSymbols =
                            textBefore.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                        // Вводимый символ без разделителей групп
                        string inputSymbolWithoutGroupSymbols =
                            e.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty);

                        // Текст textBox-а полностью
                        valueForSet = valueForConvert.Substring(0, posBegin - (textBefore.Length - textBeforeWithoutGroupSymbols.Length)) +
                            inputSymbolWithoutGroupSymbols +
                            valueForConvert.Substring(posBegin - (textBefore.Length - textBeforeWithoutGroupSymbols.Length));
                    }
                }

                // Пошли сравнивать значения
                if (ValueTypes.NoNumeric != GetValueType(tb))
                try
                {
                    // double.Parse uses the current culture. Text that cannot parse, such as a
                    // lone "-", falls back to "0".
                    double value = double.Parse(valueForSet);
                    double res = ValidateLimits(
                        GetMinimumValue(tb), GetMaximumValue(tb), value, GetValueType(tb));
                    // A clamped value replaces the text: reaching 150 with MaximumValue 100 gives
                    // "100". ToString drops trailing fraction zeros, and the mask restores them.
                    if (value != res)
                        // ValidateLimits() изменил значение
                        valueForSet = res.ToString();
                    else if (value == 0 && !valueForSet.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                    {
                        // A zero without fraction becomes "0", so typing 0 into "0" does not give
                        // "00".
                        valueForSet = "0";
                    }
                }
                catch
                {
                    valueForSet = "0";
                }

                // Length is measured on the masked text, so digits the mask adds count. With mask
                // "0:N2" and MaximumLength 6, the text 1234 measures "1234.00", which is 7, and
                // the previous text is kept.
                if (RunMask(tb, valueForSet).Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty).Length > GetMaximumLength(tb))
                {
                    // Символов больше - последний символ не ставим
                    tb.Text = valueForConvert;
                }
                else
                {
                    // Процедура выполнения маски
                    tb.Text = valueForSet;
                }

                // Проверка позиции курсора
                if (tb.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) &&
                    currentPos > tb.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                {
                    // Ввод символа после десятичного разделителя
                    if (currentPos < tb.Text.Length)
                    {
                        // Если курсом стоит до конца - оставляем его на месте иначе перемещаем
                        if (isAttendSymbol)
                        {
                            // Typing inside the fraction moves the caret one place right, and the
                            // mask formats the digits back to their fixed count. At the very end
                            // of the fraction, the typed character is refused by restoring the
                            // previous text.
                            currentPos += 1;
                            sizeAfter = tb.Text.Length - currentPos;
                        }
                    }
                    else if (isAttendSymbol)
                        tb.Text = valueForConvert;
                }

                // Перемещаем курсор
                currentPos = tb.Text.Length - sizeAfter;
                // The masked text can be shorter than sizeAfter.
                if (currentPos < 0)
                    currentPos = 0;
                tb.CaretIndex = isReturnSeparatorPosition ? tb.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) : currentPos;
            }
            // Rejected characters are also marked Handled, so they never reach the text.
            e.Handled = true;
        }
        #endregion
        /// <summary>
        /// Метод выполняющий проверку текста на соответствие типу, максимальному значению, его длине
        /// </summary>
        /// <param name="vt">Тип значения</param>
        /// <param name="value">Текст для валидации</param>
        /// <param name="min">Минимальное значнеие для числовых типов</param>
        /// <param name="max">Максимальное значнеие для числовых типов</param>
        /// <param name="maxLength">Максимальная длинна текста</param>
        /// <returns></returns>
        private static string ValidateValue(ValueTypes vt, string value, double min, double max, int maxLength)
        {
            // Returns plain number text without the mask, or the empty string when the value is
            // rejected.
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            value = value.Trim();
            // The length limit applies to the trimmed raw text before parsing. Longer text is
            // rejected rather than cut.
            if (value.Length > maxLength)
                return string.Empty;
            switch (vt)
            {
                case ValueTypes.Integer:
                    {
                        // int.Parse accepts group separators and a zero fraction, as RunMask does;
                        // other text or overflow makes the text empty.
                        try
                        {
                            //пробуем конвертировать в целое число
                            value = ValidateLimits(min, max, int.Parse(value, NumberStyles.Any, CultureInfo.CurrentCulture), vt).ToString();
                            return value;
                        }
                        catch
                        {                           
                        }
                        return string.Empty;
                    }
                case ValueTypes.Double:
                    {
                        // double.Parse accepts group separators; ToString then returns the clamped
                        // value without them.
                        try
                        {
                            value = ValidateLimits(min, max, double.Parse(value), vt).ToString();
                            return value;
                        }
                        catch
                        {                          
                        }
                        return string.Empty;
                    }
            }
            // NoNumeric yields the trimmed text itself.
            return value;
        }
        
        /// <summary>
        /// Метод валидирующий границы числовых значений
        /// </summary>
        /// <param name="min">Минимальное значнеие числового значения</param>
        /// <param name="max">Максимальное значнеие числового значения</param>
        /// <param name="value">Проверяемое значение</param>
        /// <param name="vt">Тип значения</param>
        /// <returns></returns>
        private static double ValidateLimits(double min, double max, double value, ValueTypes vt)
        {
            // An explicit limit wins; NaN falls back to the value type's range. Min is checked
            // first, so if MinimumValue exceeds MaximumValue, a value below min returns min.
            // NoNumeric is never clamped.
            if (!min.Equals(double.NaN))
            {
                if (value < min)
                {
                    return min;
                }
            }
            else
            {
                switch (vt)
                {
                    case ValueTypes.Integer:
                        if (value < Convert.ToDouble(int.MinValue))
                        {
                            return Convert.ToDouble(int.MinValue);
                        }
                        break;
                    case ValueTypes.Double:
                        if (value < -1.7976931348623156e+306)
                            return -1.7976931348623156e+306;
                        break;
                }
            }

            if (!max.Equals(double.NaN))
            {
                if (value > max)
                {
                    return max;
                }
            }
            else
            {
                switch (vt)
                {
                    case ValueTypes.Integer:
                        if (value > Convert.ToDouble(int.MaxValue))
                        {
                            return Convert.ToDouble(int.MaxValue);
                        }
                        break;
                    case ValueTypes.Double:
                        if (value > 1.7976931348623156e+306)
                            return 1.7976931348623156e+306;
                        break;
                }
            }
            return value;
        }

        // Проверяем соответствие вводимых симоволов типу значения
        private static bool IsSymbolValid(string str, ValueTypes typ)
        {
            // Sign and decimal separator pass only as the whole input string. Digit strings of any
            // length pass, and an empty string passes too, since All is true on no characters.
            // char.IsDigit accepts any Unicode decimal digit.
            switch (typ)
            {
                case ValueTypes.NoNumeric:
                    return true;
                case ValueTypes.Integer:
                    if(str == NumberFormatInfo.CurrentInfo.NegativeSign)
                        return true;
                    break;
                case ValueTypes.Double:
                    if (str == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ||
                        str == NumberFormatInfo.CurrentInfo.NegativeSign)
                        return true;
                    break;
            }
            if ((typ.Equals(ValueTypes.Integer) || typ.Equals(ValueTypes.Double)) && str.All(char.IsDigit))
                return true;
            return false;
        }
    }
}
