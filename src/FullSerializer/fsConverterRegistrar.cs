/*
 * Collects the converter types the serializer should know about by reflecting over its own static
 * fields. Its static constructor adds the declared type of every field whose name starts with
 * Register_ to Converters, then invokes every declared method with that prefix. Adding a converter
 * therefore takes one more Register_ field of its type; the fields' values are never read or set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FullSerializer.Internal;
using FullSerializer.Internal.DirectConverters;
using UnityEngine;
using FullSerializer.Speedup;

namespace FullSerializer {
    public class fsConverterRegistrar {
        /// <summary>
        /// Its initializer runs before the static constructor body, so the list exists when the
        /// loops fill it; it is complete once any static member of the class is first used.
        /// </summary>
        public static List<Type> Converters = new List<Type>();
        static fsConverterRegistrar() {
            // Only each field's type is taken, never its value, so the fields can stay null. Two
            // fields of one type add that type twice.
            foreach (FieldInfo field in fsPortableReflection.GetDeclaredFields(typeof(fsConverterRegistrar))) {
                if (field.Name.StartsWith("Register_")) {
                    Converters.Add(field.FieldType);
                }
            }

            // Matching methods are invoked with no target and no arguments, so each must be static
            // and parameterless; an exception there surfaces as a TypeInitializationException on
            // first use of the class.
            foreach (MethodInfo method in fsPortableReflection.GetDeclaredMethods(typeof(fsConverterRegistrar))) {
                if (method.Name.StartsWith("Register_")) {
                    method.Invoke(null, null);
                }
            }
        }

        // ================ Direct Converters ===========
        public static AnimationCurve_DirectConverter Register_AnimationCurve_DirectConverter;
        public static Bounds_DirectConverter Register_Bounds_DirectConverter;
        public static Gradient_DirectConverter Register_Gradient_DirectConverter;
        /// <summary>
        /// Pairs with AnimationCurve_DirectConverter, whose "keys" member is a Keyframe array.
        /// </summary>
        public static Keyframe_DirectConverter Register_Keyframe_DirectConverter;
        public static LayerMask_DirectConverter Register_LayerMask_DirectConverter;
        public static Rect_DirectConverter Register_Rect_DirectConverter;

        // ================ Speedup Converters ===========
        public static AdjacentEdge_DirectConverter Register_AdjacentEdge;
        /// <summary>
        /// These names drop the _DirectConverter suffix, which still matches: only the Register_
        /// prefix is tested.
        /// </summary>
        public static Answer_DirectConverter Register_Answer;
        public static Bonus_DirectConverter Register_Bonus;
        public static Delivery_DirectConverter Register_Delivery;
        public static FullGameSave_DirectConverter Register_FullGameSave;
        public static Galaxy_DirectConverter Register_Galaxy;
        public static Game_DirectConverter Register_Game;
        public static GameModeNormal_DirectConverter Register_GameModeNormal;
        public static GameModeTutorial_DirectConverter Register_GameModeTutorial;
        public static GameOnlyVersionAndLanguage_DirectConverter Register_GameOnlyVersionAndLanguage;
        public static GameSaveOnlyVersionAndLanguage_DirectConverter Register_GameSaveOnlyVersionAndLanguage;
        public static Hint_DirectConverter Register_Hint;
        public static Inventory_DirectConverter Register_Inventory;
        public static LoanBonus_DirectConverter Register_LoanBonus;
        public static LoanBonus_LoanParamNames_DirectConverter Register_LoanBonus_LoanParamNames;
        public static LoanController_DirectConverter Register_LoanController;
        public static MessengerData_DirectConverter Register_MessengerData;
        public static PlanetTextConsts_DirectConverter Register_PlanetTextConsts;
        public static PlayerData_DirectConverter Register_PlayerData;
        public static PlayerParams_DirectConverter Register_PlayerParams;
        public static QuestPlayer_Event_DirectConverter Register_QuestPlayer_Event;
        public static QuestPlayer_Expressions_Param_DirectConverter Register_QuestPlayer_Expressions_Param;
        public static QuestPlayer_Location_DirectConverter Register_QuestPlayer_Location;
        public static QuestPlayer_ParamDelta_DirectConverter Register_QuestPlayer_ParamDelta;
        public static QuestPlayer_Path_DirectConverter Register_QuestPlayer_Path;
        public static QuestPlayer_Quest_DirectConverter Register_QuestPlayer_Quest;
        public static QuestPlayer_Variables_DirectConverter Register_QuestPlayer_Variables;
        public static QuestSave_DirectConverter Register_QuestSave;
        public static QuestState_DirectConverter Register_QuestState;
        public static Sector_DirectConverter Register_Sector;
        public static SimpleTriangle_DirectConverter Register_SimpleTriangle;
        public static SpaceBase_DirectConverter Register_SpaceBase;
        public static StarSystem_DirectConverter Register_StarSystem;
        public static StellarClass_DirectConverter Register_StellarClass;
        public static StimulantBonus_DirectConverter Register_StimulantBonus;
        public static StimulantController_DirectConverter Register_StimulantController;
        public static StimulantController_MedicalCenterData_DirectConverter Register_StimulantController_MedicalCenterData;
        public static TeleportBonus_DirectConverter Register_TeleportBonus;
        public static TemporaryBonus_DirectConverter Register_TemporaryBonus;
        public static TemporaryBonus_ParamNames_DirectConverter Register_TemporaryBonus_ParamNames;
        public static UpgradeController_DirectConverter Register_UpgradeController;
        public static UpgradeController_ScienceBaseData_DirectConverter Register_UpgradeController_ScienceBaseData;
        public static UsableBonus_DirectConverter Register_UsableBonus;
        /// <summary>
        /// Field order here doesn't fix list order; Converters follows the order reflection
        /// returns.
        /// </summary>
        public static VectorLineSegment_DirectConverter Register_VectorLineSegment;
    }
}
