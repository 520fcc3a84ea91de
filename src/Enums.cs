// The project's enums. Their order and numbers are saved in plan files: keep them fixed.

public enum ApplicationMode { standaloneViewer, webViewer, editor, fullApp, virtualShowroom, realEstateViewer }

public enum UsageMode
{
    navigating, placingModel, manipulatingModel, applyingWallPaint, applyingWallMaterial,
    applyingFloorMaterial, selectWallStart, drawWall, selectStairsStart, drawStairs, draggingConnector,
    chooseStairCorner, area, placingDoor, advancedPlanningApp
}

public enum ManipulationType { none, translating, rotating, copy, delete }

public enum ItemType { model, material, floorMaterial, paintcolor }

public enum WallType { wall, border }

public enum OpeningType { door, window, opening }

// Door subtypes are PLN door dType values; window subtypes are PLN window dType + 13.
public enum OpeningSubTypes
{
    NullType = 0, Double, French, DoubleBifold,
    OpeningW = 13, Picture
}

public enum ViewState { freeRotate, topDownOrtho }

public enum ContentType { Category, Supplier, Product, Variation }

public enum GraphicQualitySetting { High, Medium, Low, Auto }
