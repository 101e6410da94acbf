/*
 * Holds the interface text in eight languages and picks which one to use from the current UI
 * culture. Each text is a static string array of length 8, and every array uses the same order of
 * languages. setLanguageIndex turns the culture name into a slot number in languageIndex, and
 * setLanguageStrings fills every array. Callers then read an entry such as
 * LOk[Multi_Language.languageIndex]. Both methods must run before any array is read; until
 * setLanguageStrings runs, every entry is null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace ReadingMode
{
    /// <summary>
    /// All fields are static, so every screen reads one shared table. Constructing an instance only
    /// runs the two setup methods. Code can also call them directly, as the delete dialog does,
    /// without creating an instance.
    /// </summary>
    class Multi_Language
    {
        /// <summary>
        /// Each array has one slot per language: 0 English (en-us), 1 zh-tw, 2 zh-cn, 3 ja-jp, 4
        /// fr-fr, 5 de-de, 6 it-it and 7 es-es. This is the order setLanguageIndex assigns.
        /// </summary>
        public static string[] TApplication = new string[8];
        /// <summary>
        /// Text for an empty app list. All eight slots hold the same English sentence, so the
        /// language chosen makes no difference here.
        /// </summary>
        public static string[] TEmpty = new string[8];
        public static string[] TReading_mode = new string[8];
        public static string[] TEdit_Reading_mode = new string[8];
        
        /// <summary>
        /// Same texts as TMode, slot for slot; the two arrays are filled separately.
        /// </summary>
        public static string[] TReading_mode_setting = new string[8];

        public static string[] TMainString = new string[8];
        public static string[] SortName = new string[8];
        public static string[] SortDate = new string[8];

        /// <summary>
        /// Titles for two groups of apps in an add-app view: recommended apps and all apps.
        /// </summary>
        public static string[] addTitle1 = new string[8];
        public static string[] addTitle2 = new string[8];
        /// <summary>
        /// OK and Cancel button labels; DeleteWindow reads both.
        /// </summary>
        public static string[] LOk = new string[8];
        public static string[] LCancel = new string[8];
        /// <summary>
        /// Despite its name, this array holds the translations of "Apply".
        /// </summary>
        public static string[] LDelete = new string[8];
        public static string[] TMode = new string[8];

        public static string[] TSetting_SubTitle = new string[8];

        /// <summary>
        /// Every slot holds the same English label, while RBSetting1String carries translated
        /// wording for the same mode.
        /// </summary>
        public static string[] CBSettingString = new string[8];

        public static string[] RBSetting1String = new string[8];
        public static string[] RBSetting2String = new string[8];

        public static string[] TRBSetting1 = new string[8];
        public static string[] TRBSetting2 = new string[8];
        public static string[] edit = new string[8];
        public static string[] on = new string[8];
        public static string[] off = new string[8];

        /// <summary>
        /// Confirmation text shown by DeleteWindow. All eight slots hold the same English question.
        /// </summary>
        public static string[] DeleteWindowMessage = new string[8];

        /// <summary>
        /// Set from the culture once, when the type is first used. setLanguageIndex sets it again
        /// on each call, so it follows UI culture changes made after startup.
        /// </summary>
        public static string language = CultureInfo.CurrentUICulture.ToString().ToLower();
        /// <summary>
        /// Defaults to 0, so the English entries are used until setLanguageIndex runs.
        /// </summary>
        public static int languageIndex = 0;

        public Multi_Language()
        {
            setLanguageIndex();
            setLanguageStrings();
        }
        /// <summary>
        /// Matches the whole lower-cased culture name exactly, so only these eight region pairs get
        /// their own slot. For example, "en-GB" becomes "en-gb", matches nothing and gets 0.
        /// "fr-CA" also falls to 0 (English), not 4, because only "fr-fr" is listed. A neutral or
        /// invariant culture name likewise ends in the final else.
        /// </summary>
        public static void setLanguageIndex()
        {
            // CultureInfo.ToString returns the culture name, such as "zh-TW". ToLower makes the
            // comparisons below independent of case.
            language = System.Globalization.CultureInfo.CurrentUICulture.ToString().ToLower();

            if (language.Equals("en-us"))
                languageIndex = 0;

            else if (language.Equals("zh-tw"))
                languageIndex = 1;

            else if (language.Equals("zh-cn"))
                languageIndex = 2;

            else if (language.Equals("ja-jp"))
                languageIndex = 3;

            else if (language.Equals("fr-fr"))
                languageIndex = 4;

            else if (language.Equals("de-de"))
                languageIndex = 5;

            else if (language.Equals("it-it"))
                languageIndex = 6;

            else if (language.Equals("es-es"))
                languageIndex = 7;

            else
                languageIndex = 0;
        }

        /// <summary>
        /// Writes all eight slots of every array each time it is called, so calling it again is
        /// harmless and gives the same result. It does not depend on languageIndex; callers pick
        /// the slot afterwards.
        /// </summary>
        public static void setLanguageStrings()
        {
            on[0] = "ON";
            on[1] = "開";
            on[2] = "开";
            on[3] = "ON";
            on[4] = "ON";
            on[5] = "Ein";
            on[6] = "ON";
            on[7] = "ACTIVAR";

            off[0] = "OFF";
            off[1] = "關";
            off[2] = "关";
            off[3] = "OFF";
            off[4] = "OFF";
            off[5] = "Aus";
            off[6] = "OFF";
            off[7] = "DESACTIVAR";

            edit[0] = "Edit";
            edit[1] = "編輯";
            edit[2] = "编辑";
            edit[3] = "編集";
            edit[4] = "Éditer";
            edit[5] = "Bearbeiten";
            edit[6] = "Modifica";
            edit[7] = "Editar";

            TApplication[0] = "Apps List";
            TApplication[1] = "應用程式清單";
            TApplication[2] = "应用程序列表";
            TApplication[3] = "アプリリスト";
            TApplication[4] = "Liste des applications";
            TApplication[5] = "Apps-Liste";
            TApplication[6] = "Elenco applicazioni";
            TApplication[7] = "Lista de aplicaciones";

            // Every slot of this array receives the English sentence.
            TEmpty[0] = "Please add applications to set reading mode by default.";
            TEmpty[1] = "Please add applications to set reading mode by default.";
            TEmpty[2] = "Please add applications to set reading mode by default.";
            TEmpty[3] = "Please add applications to set reading mode by default.";
            TEmpty[4] = "Please add applications to set reading mode by default.";
            TEmpty[5] = "Please add applications to set reading mode by default.";
            TEmpty[6] = "Please add applications to set reading mode by default.";
            TEmpty[7] = "Please add applications to set reading mode by default.";

            // Identical English text in all slots.
            TReading_mode[0] = "Reading Mode";
            TReading_mode[1] = "Reading Mode";
            TReading_mode[2] = "Reading Mode";
            TReading_mode[3] = "Reading Mode";
            TReading_mode[4] = "Reading Mode";
            TReading_mode[5] = "Reading Mode";
            TReading_mode[6] = "Reading Mode";
            TReading_mode[7] = "Reading Mode";

            // These values are replaced by the next block, so they never survive past this method.
            TEdit_Reading_mode[0] = "Reading Mode";
            TEdit_Reading_mode[1] = "Reading Mode";
            TEdit_Reading_mode[2] = "Reading Mode";
            TEdit_Reading_mode[3] = "Reading Mode";
            TEdit_Reading_mode[4] = "Reading Mode";
            TEdit_Reading_mode[5] = "Reading Mode";
            TEdit_Reading_mode[6] = "Reading Mode";
            TEdit_Reading_mode[7] = "Reading Mode";

            // These are the values the array keeps once setLanguageStrings returns: titles for
            // editing the apps list.
            TEdit_Reading_mode[0] = "Edit Apps List";
            TEdit_Reading_mode[1] = "編輯應用程式清單";
            TEdit_Reading_mode[2] = "编辑应用程序列表";
            TEdit_Reading_mode[3] = "アプリリストを編集";
            TEdit_Reading_mode[4] = "Édition de la liste des applications";
            TEdit_Reading_mode[5] = "Apps-Liste bearbeiten";
            TEdit_Reading_mode[6] = "Modifica elenco App";
            TEdit_Reading_mode[7] = "Editar lista de aplicaciones";

            TReading_mode_setting[0] = "Reading mode settings";
            TReading_mode_setting[1] = "閱讀模式設定";
            TReading_mode_setting[2] = "阅读模式设置";
            TReading_mode_setting[3] = "閲覧モードの設定";
            TReading_mode_setting[4] = "Paramètres de lecture";
            TReading_mode_setting[5] = "Lesemoduseinstellungen";
            TReading_mode_setting[6] = "Impostazioni modalità lettura";
            TReading_mode_setting[7] = "Ajustes de modo de lectura";

            // Each sort label starts with a space. The space is part of the stored text, so
            // anything that displays or compares these strings sees it.
            SortName[0] = " Sort by Name";
            SortName[1] = " 排序 名稱";
            SortName[2] = " 排序 名称";
            SortName[3] = " 並べ替え 名前";
            SortName[4] = " Trier par Nom";
            SortName[5] = " Anordnen nach Name";
            SortName[6] = " Ordina per Nome";
            SortName[7] = " Ordenar por Nombre";

            SortDate[0] = " Sort by Date installed";
            SortDate[1] = " 排序 安裝日期";
            SortDate[2] = " 排序 安装日期";
            SortDate[3] = " 並べ替え インストールした日付";
            SortDate[4] = " Trier par Date d'installation";
            SortDate[5] = " Anordnen nach Installationsdatum";
            SortDate[6] = " Ordina per Installato il";
            SortDate[7] = " Ordenar por Fecha de instalación";
            
            addTitle1[0] = "Recommended Apps";
            addTitle1[1] = "建議應用程式";
            addTitle1[2] = "推荐应用程序";
            addTitle1[3] = "推奨アプリ";
            addTitle1[4] = "Applications recommandées";
            addTitle1[5] = "Empfohlene Apps";
            addTitle1[6] = "App raccomandate";
            addTitle1[7] = "Aplicaciones recomendadas";

            addTitle2[0] = "All Apps";
            addTitle2[1] = "所有的應用程式";
            addTitle2[2] = "所有应用程序";
            addTitle2[3] = "すべてのアプリ";
            addTitle2[4] = "Toutes les applications";
            addTitle2[5] = "Alle Apps";
            addTitle2[6] = "Tutte le App";
            addTitle2[7] = "Todas las aplicaciones";


            // Slots 1 to 7 hold words meaning done or finish rather than a literal OK.
            LOk[0] = "OK";
            LOk[1] = "完成";
            LOk[2] = "完成";
            LOk[3] = "完了";
            LOk[4] = "Fin";
            LOk[5] = "Beenden";
            LOk[6] = "Fine";
            LOk[7] = "Final";

            LCancel[0] = "Cancel";
            LCancel[1] = "取消";
            LCancel[2] = "取消";
            LCancel[3] = "キャンセル";
            LCancel[4] = "Annuler";
            LCancel[5] = "Abbrechen";
            LCancel[6] = "Annulla";
            LCancel[7] = "Cancelar";

            LDelete[0] = "Apply";
            LDelete[1] = "套用";
            LDelete[2] = "应用";
            LDelete[3] = "適用";
            LDelete[4] = "Appliquer";
            LDelete[5] = "Übernehmen";
            LDelete[6] = "Applica";
            LDelete[7] = "Aplicar";

            TSetting_SubTitle[0] = "Optimizes your device's screen settings for a comfortable reading experience.";
            TSetting_SubTitle[1] = "最佳化裝置的螢幕設定以獲得舒適的閱讀體驗。";
            TSetting_SubTitle[2] = "最佳化设备的屏幕设置以获得舒适的阅读体验。";
            TSetting_SubTitle[3] = "デバイスの画面の設定を最適化することで、画面の閲覧がより快適になります。";
            TSetting_SubTitle[4] = "Utilisez ce mode pour améliorer le confort de lecture.";
            TSetting_SubTitle[5] = "Optimiert die Bildschirmeinstellungen Ihres Gerätes für eine komfortable Leseerfahrung.";
            TSetting_SubTitle[6] = "Ottimizza le impostazioni del vostro schermo per una lettura confortevole.";
            TSetting_SubTitle[7] = "Optimiza la configuración de la pantalla del dispositivo para una lectura confortable.";
            
            TMode[0] = "Reading mode settings";
            TMode[1] = "閱讀模式設定";
            TMode[2] = "阅读模式设置";
            TMode[3] = "閲覧モードの設定";
            TMode[4] = "Paramètres de lecture";
            TMode[5] = "Lesemoduseinstellungen";
            TMode[6] = "Impostazioni modalità lettura";
            TMode[7] = "Ajustes de modo de lectura";

           
            // All slots are the English label.
            CBSettingString[0] = "Optimized mode";
            CBSettingString[1] = "Optimized mode";
            CBSettingString[2] = "Optimized mode";
            CBSettingString[3] = "Optimized mode";
            CBSettingString[4] = "Optimized mode";
            CBSettingString[5] = "Optimized mode";
            CBSettingString[6] = "Optimized mode";
            CBSettingString[7] = "Optimized mode";

            // Like the sort labels, these start with a space that is part of the text.
            RBSetting1String[0] = " Optimized mode";
            RBSetting1String[1] = " 最佳模式";
            RBSetting1String[2] = " 最佳模式";
            RBSetting1String[3] = " 最適モード";
            RBSetting1String[4] = " Optimal";
            RBSetting1String[5] = " Optimierungsmodus";
            RBSetting1String[6] = " Modalità ottimale";
            RBSetting1String[7] = " Modo óptimo";

            RBSetting2String[0] = " Text mode";
            RBSetting2String[1] = " 文字模式";
            RBSetting2String[2] = " 文字模式";
            RBSetting2String[3] = " テキストモード";
            RBSetting2String[4] = " Texte";
            RBSetting2String[5] = " Textmodus";
            RBSetting2String[6] = " Modalità testo";
            RBSetting2String[7] = " Modo de texto";

            // Describes what turning the feature on does. Each slot is a full sentence in its
            // language.
            TRBSetting1[0] = "Turn ON to adjust the screen or text of chosen apps for your reading enjoyment.";
            TRBSetting1[1] = "調整螢幕顏色或程式文字以符合使用者最佳閱讀經驗。";
            TRBSetting1[2] = "调整屏幕颜色或所选程序的文字以最佳化阅读体验。";
            TRBSetting1[3] = "選択したアプリの文字や画面を調整することができます。";
            TRBSetting1[4] = "Activez cette fonctionnalité pour régler la couleur d'affichage des applications sélectionnées et profiter d'un confort de lecture optimal.";
            TRBSetting1[5] = "Zum Anpassen von Anzeige oder Text der ausgewählten Apps für Ihren Lesegenuss einschalten.";
            TRBSetting1[6] = "Attivate per ottimizzare i contenuti per la lettura.";
            TRBSetting1[7] = "Activar para ajustar la pantalla o el texto de las aplicaciones elegidas para la lectura.";

            // Slot 7 holds the English sentence rather than a Spanish one.
            TRBSetting2[0] = "Adjusts the text display to enhance your reading experience.";
            TRBSetting2[1] = "調整文字顯示以增進閱讀體驗。";
            TRBSetting2[2] = "调整文字显示以提升阅读体验。";
            TRBSetting2[3] = "テキスト表示を調整します。";
            TRBSetting2[4] = "Utilisez ce mode pour améliorer les performances de lecture.";
            TRBSetting2[5] = "Passt die Textanzeige zur Verbesserung Ihrer Leseerfahrung an.";
            TRBSetting2[6] = "Regola la visualizzazione del testo per migliorare la vostra esperienza di lettura.";
            TRBSetting2[7] = "Adjusts the text display to enhance your reading experience.";

            // All eight slots hold the English question, so the delete dialog's message is English
            // in every language.
            DeleteWindowMessage[0] = "Delete selected apps?";
            DeleteWindowMessage[1] = "Delete selected apps?";
            DeleteWindowMessage[2] = "Delete selected apps?";
            DeleteWindowMessage[3] = "Delete selected apps?";
            DeleteWindowMessage[4] = "Delete selected apps?";
            DeleteWindowMessage[5] = "Delete selected apps?";
            DeleteWindowMessage[6] = "Delete selected apps?";
            DeleteWindowMessage[7] = "Delete selected apps?";
        }
    }
}
