/*
 * Holds server-reported cache timestamps for scene, resource, scene-category, exam, exam-resource
 * and module data, each beside a Local counterpart. JsonMap fills only the server values, and
 * CopyApiValue pushes those same six values into another instance, leaving that instance's Local
 * fields untouched.
 */
using LitJson;
using System;
using UnityEngine;

[Serializable]
public class CacheTimeInfo : IApiModel
{
    public long SceneTime;
    /// <summary>
    /// The Local fields are set by neither JsonMap nor CopyApiValue, so they keep whatever value
    /// they already had.
    /// </summary>
    public long LocalSceneTime;
    public long ResTime;
    public long LocalResTime;
    public long SceneCategoryTime;
    public long LocalSceneCategoryTime;

    public long ExamTime;
    public long LocalExamTime;
    public long ExamResTime;
    public long LocalExamResTime;

    public long SingleModuleTime;
    public long LocalSingleModuleTime;

    public void JsonMap(JsonData jsonData) {
        this.SceneTime = JsonDataConverter.GetInt64(jsonData, "scene", 0);
        this.ResTime = JsonDataConverter.GetInt64(jsonData, "res_package", 0);
        this.SceneCategoryTime = JsonDataConverter.GetInt64(jsonData, "scene_category", 0);

        // The exam values come from the keys "test" and "test_package", not from keys named after
        // exams.
        this.ExamTime = JsonDataConverter.GetInt64(jsonData, "test", 0);
        this.ExamResTime = JsonDataConverter.GetInt64(jsonData, "test_package", 0);

        this.SingleModuleTime = JsonDataConverter.GetInt64(jsonData, "module_package", 0);
    }

    public void CopyApiValue(CacheTimeInfo timeInfo){
        timeInfo.SceneTime = this.SceneTime;
        timeInfo.ResTime = this.ResTime;
        timeInfo.SceneCategoryTime = this.SceneCategoryTime;


        timeInfo.ExamTime = this.ExamTime;
        timeInfo.ExamResTime = this.ExamResTime;

        timeInfo.SingleModuleTime = this.SingleModuleTime;
    }

}
