-- PostgreSQL schema of the domain tables that the entities of 012_Domain and the services of
-- 013_DomainServices read and write, in its plainest form: one table per mapper (the columns its
-- Value, SerialId and BelongsTo entries name, typed from the mapped properties), the link tables
-- of its HasMany entries, the read views of the mappers that read a view and write a table, and
-- the tree closures the services' SQL joins. The ORM's own tables are not here.

CREATE TABLE agreement (
    agreement_id serial PRIMARY KEY,
    name text,
    no text,
    locked boolean,
    agreement_date date,
    comment text,
    sum_purchase numeric,
    sum_option numeric,
    tender_id integer,
    supplier_id integer,
    direct_purchase boolean,
    created timestamp DEFAULT now(),
    created_by text DEFAULT current_user,
    last_changed timestamp,
    last_changed_by text
);

CREATE TABLE agreement_data (
    agreement_id integer,
    tender_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE article_classification (
    classification_type_id integer,
    classification_entry_id integer,
    article_id integer
);

CREATE TABLE article_data (
    article_id integer,
    inherited_from integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE default_offered_article (
    offered_article_id integer,
    article_id integer
);

CREATE TABLE product (
    id serial PRIMARY KEY,
    no text,
    name text,
    model text,
    fabricate text,
    article_id integer,
    supplier_id integer,
    manufacturer_id integer,
    comment text,
    price numeric,
    tender_id integer,
    currency text,
    product_permission integer,
    alternative_no text,
    responsibility integer
);

CREATE TABLE article_file_relations (
    article_id integer,
    fileid integer,
    classification_id integer
);

CREATE TABLE article_file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE article_file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE article_file_map (
    fileid integer,
    article_id integer
);

CREATE TABLE article_func_structure_name (
    no integer,
    name text
);

CREATE TABLE article_image (
    article_id integer,
    id serial PRIMARY KEY,
    time timestamp,
    username text,
    note text,
    position integer,
    image bytea
);

CREATE TABLE article_level_classification (
    type_id integer,
    level_id integer,
    entry_id integer
);

CREATE TABLE article_func_structure (
    level_id serial PRIMARY KEY,
    no text,
    name text,
    description text,
    parent integer,
    view_type text,
    responsibility text
);

CREATE TABLE article_func_structure_article_sub_category_map (
    article_level_id integer,
    sub_category_id integer
);

CREATE TABLE log_article (
    article_id integer,
    id integer PRIMARY KEY,
    source text,
    field text,
    action text,
    time timestamp,
    old_value text,
    new_value text,
    note text,
    change_list integer,
    username text,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    old_text_data text,
    old_numeric_data numeric,
    old_logical_data boolean,
    old_html_data text
);

CREATE TABLE article (
    article_id serial PRIMARY KEY,
    article_func_no text,
    article_permission integer,
    no text,
    name text,
    bim_id text,
    price double precision,
    price_date date,
    price_comment text,
    price_reference text,
    bip boolean,
    to_be_drawn boolean,
    spesification_note text,
    run_no text,
    classification_number text,
    responsibility text,
    budget_group text,
    created_by text,
    nkkn_group text,
    parent_id integer,
    tender_id integer,
    level_id integer,
    ns3420_code text,
    ns3420_text text,
    ns3420_revision text,
    ns3420_sub_text text,
    ns3420_runno integer,
    created timestamp DEFAULT now(),
    -- The item's number under its parent item (parent_id), which Article.Save writes and reads back. A reading: the
    -- tree numbers it nowhere, so it holds what the item saves (emptied when its parent changes).
    child_number text
);

CREATE TABLE article_view (
    type text,
    flag_no text,
    group_no text,
    group_element_no text
);

CREATE TABLE article_view_type (
    type text
);

CREATE TABLE budget_group (
    no text,
    name text
);

CREATE TABLE classification_entry (
    id serial PRIMARY KEY,
    code text,
    name text,
    description text,
    due_date timestamp,
    parent_id integer,
    type_id integer
);

CREATE TABLE classification_type (
    id serial PRIMARY KEY,
    name text,
    is_number_giving boolean,
    is_system_classification boolean,
    is_type_classification boolean,
    is_occurrence_classification boolean,
    is_room_classification boolean,
    is_offered_article_classification boolean,
    is_status boolean,
    is_sequential boolean,
    has_due_date boolean
);

CREATE TABLE composite_attribute (
    id serial PRIMARY KEY,
    target_type text,
    columns text[],
    picture text,
    name text,
    displaygroup text,
    tooltip text,
    position integer,
    show_in_pane boolean
);

CREATE TABLE currency (
    name text,
    note text,
    rate integer
);

CREATE TABLE consignation_view (
    individual_id integer,
    occurrence_id integer,
    comment text,
    followup boolean,
    followup_by text,
    status text
);

CREATE TABLE consignation_equipment_status_option (
    status text,
    position integer
);

-- What the procurement and consignation windows read (003 ConsignationManager, the purchase tree's factories): the
-- occurrences of an order, of an agreement and of an addition order, the units received of them, and the
-- order statuses by type.
CREATE TABLE tender_addition_order (order_id integer, tender_id integer, agreement_id integer);
CREATE TABLE order_occurrence (occurrence_id integer, order_id integer, agreement_id integer, tender_id integer, quantity integer, owner text, room_id integer);
CREATE TABLE agreement_occurrence (
    occurrence_id integer,
    agreement_id integer,
    tender_id integer,
    offered_article_id integer,
    room_id integer,
    quantity integer,
    quantity_option integer,
    owner text
);
CREATE TABLE addition_order_occurrence (
    occurrence_id integer,
    order_id integer,
    agreement_id integer,
    tender_id integer,
    offered_article_id integer,
    room_id integer,
    quantity integer,
    owner text
);
CREATE TABLE consignation_equipment (
    id serial PRIMARY KEY,
    occurrence_id integer,
    individual_id integer,
    comment text,
    quantity integer,
    followup boolean,
    followup_by text,
    followup_deadline date,
    status text,
    received timestamp DEFAULT now(),
    received_by text DEFAULT current_user
);
CREATE TABLE consignation_order_status_type (type text PRIMARY KEY, position integer);
CREATE TABLE consignation_order_status_option (type text, status text, position integer);
CREATE TABLE consignation_order_status_value (tender_id integer, agreement_id integer, order_id integer, type text, status text);

CREATE TABLE equipment_list_category (
    id serial PRIMARY KEY,
    name text,
    position integer,
    equipment_list_type_id integer,
    article_level_id integer
);

CREATE TABLE equipment_list_type (
    id serial PRIMARY KEY,
    name text,
    position integer,
    type text
);

-- The responsibilities an item list takes (EquipmentListTypeMapper), and the sub-occurrences of an
-- occurrence (OccurrenceMapper's Subs).
CREATE TABLE equipment_list_type_responsibility_map (equipment_list_type_id integer, responsibility text);
CREATE TABLE occurrence_subs (parent integer, id integer);

CREATE TABLE excel_export_data_source (
    id serial PRIMARY KEY,
    name text,
    filter text,
    columns text[],
    target_type text,
    reference_data_source_id integer,
    reference_column text,
    is_attribute boolean,
    position integer,
    excel_export_page_id integer
);

CREATE TABLE excel_export_favorite (
    id serial PRIMARY KEY,
    export_id integer,
    username text
);

CREATE TABLE excel_export_level (
    id serial PRIMARY KEY,
    name text,
    parent integer,
    description text
);

CREATE TABLE excel_export (
    id serial PRIMARY KEY,
    name text,
    description text,
    format text,
    shared boolean,
    level integer,
    excel_export_level integer,
    created_by text,
    template_file bytea
);

CREATE TABLE excel_export_page (
    id serial PRIMARY KEY,
    excel_export_id integer,
    sheet_name text,
    starting_row integer,
    starting_column integer,
    position integer
);

CREATE TABLE article_existing_equipment (
    id serial PRIMARY KEY,
    quantity_id integer,
    project_id text,
    article_name text,
    article_code text,
    article_model text,
    registration_no text,
    different_spec_comment text,
    comment text,
    current_room text,
    current_building text,
    current_level_1 text,
    current_level_2 text,
    current_level_3 text,
    different_spec boolean,
    barcode text,
    price text,
    transfer_cost text,
    upgrade_cost text,
    value text,
    purcase_date date,
    supplier text,
    manufacture text,
    created timestamp DEFAULT now(),
    created_by integer,
    status text,
    article_id integer,
    room_id integer
);

CREATE TABLE article_existing_equipment_status (
    name text
);

CREATE TABLE existing_article_data (
    existing_article_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE file_classification (
    id serial PRIMARY KEY,
    parent_id integer,
    name text,
    position integer
);

CREATE TABLE file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE filter_definition (
    id serial PRIMARY KEY,
    name text,
    entity_type text,
    definition text,
    shared boolean,
    created_by text
);

CREATE TABLE supplier_contact (
    id serial PRIMARY KEY,
    first_name text,
    last_name text,
    phone_cell text,
    phone_work text,
    fax text,
    email text,
    position text,
    note text,
    supplier_id integer
);

CREATE TABLE supplier (
    supplier_id serial PRIMARY KEY,
    name text,
    address text,
    address2 text,
    phone_1 text,
    phone_2 text,
    fax_1 text,
    fax_2 text,
    email text,
    homepage text,
    organization_no text,
    business_type text,
    note text,
    country text,
    parent_id integer
);

CREATE TABLE function_program_data_project (
    project_no text,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE function_program_data_function_structure (
    level_id text,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

-- users: one row per database login (username = the PostgreSQL role). The rights columns hold
-- PermissionLevel numbers (1 write, 2 limited write, 3 read, 4 none), as UserBuilder reads them.
CREATE TABLE users (
    username text PRIMARY KEY,
    email text,
    first_name text,
    last_name text,
    administrator_rights integer NOT NULL DEFAULT 4,
    room_rights integer NOT NULL DEFAULT 4,
    equipment_rights integer NOT NULL DEFAULT 4,
    tender_rights integer NOT NULL DEFAULT 4,
    room_surface_treatment_rights integer NOT NULL DEFAULT 4,
    tdb_rights integer NOT NULL DEFAULT 4,
    consignation_rights integer NOT NULL DEFAULT 4,
    its_rights integer NOT NULL DEFAULT 4,
    condition_rights integer NOT NULL DEFAULT 4,
    modelstore_rights integer NOT NULL DEFAULT 4,
    system_rights integer NOT NULL DEFAULT 4,
    can_see_price boolean NOT NULL DEFAULT false,
    addon_admin boolean NOT NULL DEFAULT false
);

-- Per-responsibility equipment rights (a user without a row has users.equipment_rights) and
-- tender group membership (a user in a group sees only its tenders).
CREATE TABLE user_article_responsibility_map (username text, responsibility text, permission integer);
CREATE TABLE tendergroup_user_map (username text, level_id integer);

-- Settings of the database (BaseAppData reads value, or default_value when value is null).
CREATE TABLE preferences (
    name text PRIMARY KEY,
    value text,
    default_value text
);

-- One row per project opened (the login writes it).
CREATE TABLE user_log (
    id serial PRIMARY KEY,
    username text NOT NULL DEFAULT current_user,
    project_id text,
    client text,
    logged_in timestamp NOT NULL DEFAULT now()
);

-- The add-ins' attribute configurations (R14/A2; 046 AttributeConfigurationMapper and the element mappers): a named
-- configuration of a type, optionally limited to the identifiers it applies to, and its elements, each pairing a
-- product attribute with a model attribute in a direction (046 AttributeConfigurationElementDirection as its number);
-- item elements and data-sheet elements also name a form field.
CREATE TABLE external_app_configuration (
    id serial PRIMARY KEY,
    name text NOT NULL,
    config_type text NOT NULL,
    applicable_to text[],
    available_to_users boolean NOT NULL DEFAULT false,
    is_default boolean NOT NULL DEFAULT false
);

CREATE TABLE external_app_configuration_element (
    id serial PRIMARY KEY,
    configuration integer NOT NULL,
    galtenix_attribute_id text NOT NULL,
    galtenix_attribute_label text,
    direction integer NOT NULL,
    external_attribute_id text NOT NULL,
    external_attribute_label text
);

CREATE TABLE external_app_configuration_article_element (
    LIKE external_app_configuration_element INCLUDING DEFAULTS INCLUDING CONSTRAINTS INCLUDING INDEXES,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text
);

CREATE TABLE external_app_configuration_rfp_element (
    LIKE external_app_configuration_article_element INCLUDING DEFAULTS INCLUDING CONSTRAINTS INCLUDING INDEXES
);

-- The VO client's IFC attribute configurations (061 Vo.Library.IfcConfiguration/IfcConfigurationAttribute): a
-- named configuration and, per IFC object type, its attributes with the EDM select that reads each (Rename moves each
-- attribute row itself; DeleteConfiguration deletes only the configuration's row).
CREATE TABLE ifc_configuration_type (
    name text PRIMARY KEY,
    built_in boolean NOT NULL DEFAULT false
);

CREATE TABLE ifc_configuration (
    type text NOT NULL,
    object_name text NOT NULL,
    attribute text NOT NULL,
    attribute_type text,
    edm_select text,
    update_db boolean,
    data_type text,
    PRIMARY KEY (type, object_name, attribute)
);

CREATE TABLE tdb_ifc_import_component_attribute_configuration (
    id serial PRIMARY KEY,
    ifc_attribute text,
    tdb_attribute text,
    type text,
    comp_configuration integer
);

CREATE TABLE tdb_ifc_import_component_configuration (
    id serial PRIMARY KEY,
    ifc_classes text,
    configuration integer
);

CREATE TABLE tdb_ifc_import_configuration (
    id serial PRIMARY KEY,
    name text,
    domain text
);

CREATE TABLE article_individual (
    individual_id serial PRIMARY KEY,
    barcode text,
    note text,
    no text,
    owner text,
    alt_id text,
    serial_no text,
    occurrence_id integer,
    tender_id integer
);

CREATE TABLE nkkn_group (
    code text,
    reference text,
    name text,
    description text
);

CREATE TABLE occurrence_classification (
    classification_type_id integer,
    occurrence_id integer,
    classification_entry_id integer
);

CREATE TABLE occurrence_copied_from (
    occurrence_id integer,
    from_version_id integer
);

CREATE TABLE occurrence_data (
    occurrence_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE occurrence_file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE occurrence_file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE occurrence_file_map (
    fileid integer,
    occurrence_id integer
);

CREATE TABLE occurrence_file_relations (
    occurrence_id integer,
    fileid integer,
    classification_id integer
);

CREATE TABLE occurrence_guid (
    ifc_guid text,
    occurrence_id integer,
    -- One occurrence per IFC GUID: OccurrenceIfcGuidPersister upserts on this constraint.
    CONSTRAINT occurrence_guid_ifc_guid_key UNIQUE (ifc_guid)
);

CREATE TABLE occurrence_image (
    occurrence_id integer,
    id serial PRIMARY KEY,
    time timestamp,
    username text,
    note text,
    position integer,
    image bytea
);

CREATE TABLE log_occurrence_view (
    occurrence_id integer,
    id integer PRIMARY KEY,
    source text,
    field text,
    action text,
    time timestamp,
    old_value text,
    new_value text,
    note text,
    change_list integer,
    username text
);

-- A new occurrence gets a quantity row id (a room occurrence without one loads locked, see
-- Occurrence.IsLockedInProcurement) and the user's permission on it (write, in this plain form). Rooms' and templates'
-- quantity rows take their ids from one sequence, the one StandardRoomArticleOccurrence.Save names.
CREATE SEQUENCE article_room_quantity_seq;
CREATE TABLE occurrence (
    occurrence_id serial PRIMARY KEY,
    quantity_id integer DEFAULT nextval('article_room_quantity_seq'),
    quantity integer,
    existing_quantity integer,
    net_quantity integer,
    real_existing_quantity integer,
    tender_quantity integer,
    tender_locked boolean,
    tender_quantity_option integer,
    tender_owner text,
    agreement_quantity integer,
    agreement_quantity_option integer,
    ordered_quantity integer,
    addition_order_quantity integer,
    order_count integer,
    individual_count integer,
    consignation_count integer,
    received_quantity integer,
    comment text,
    classification_number text,
    run_no text,
    occurrence_name text,
    to_tender boolean,
    source text,
    category_id integer,
    parent_occurrence_id integer,
    equipment_list_type_id integer,
    project_id text,
    room_id integer,
    article_id integer,
    product_id integer,
    occurrence_permission integer DEFAULT 1,
    owner text,
    priority text,
    article_sub_category_id integer,
    agreement_id integer,
    order_id integer,
    tender_id integer,
    responsibility text
);

CREATE TABLE article_room_owner (
    name text PRIMARY KEY
);

CREATE TABLE article_room_priority (
    priority text PRIMARY KEY,
    description text
);

CREATE TABLE offer (
    tender_id integer,
    supplier_id integer,
    no integer,
    recived timestamp,
    offer_approved boolean,
    offer_approved_comment text,
    supplier_approved boolean,
    supplier_approved_comment text,
    evaluation text,
    opening_sum text,
    opening_comment text,
    created timestamp,
    last_changed timestamp,
    created_by text,
    last_changed_by text,
    supplier_contact_id integer
);

CREATE TABLE order_data (
    agreement_id integer,
    order_id integer,
    tender_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE tender_order (
    order_id serial PRIMARY KEY,
    no text,
    name text,
    locked boolean,
    consignation_comment text,
    supplier_comment text,
    delivery_date text,
    confirmed_delivery_date text,
    received_date text,
    agreement_id integer,
    tender_id integer,
    created timestamp DEFAULT now(),
    created_by text DEFAULT current_user,
    last_changed timestamp,
    last_changed_by text
);

CREATE TABLE system (
    id serial PRIMARY KEY,
    number text,
    run_no text,
    name text,
    base_occurrence_id integer,
    description text,
    guid text,
    project_id text
);

CREATE TABLE primary_system (
    system_id integer,
    occurrence_id integer UNIQUE
);

CREATE TABLE offered_article_classification (
    classification_type_id integer,
    offered_article_id integer,
    classification_entry_id integer
);

CREATE TABLE product_data (
    product_id integer,
    source integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE offered_article_file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE offered_article_file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE offered_article_file_map (
    fileid integer,
    offered_article_id integer
);

CREATE TABLE product_file_relations (
    offered_article_id integer,
    fileid integer,
    classification_id integer
);

CREATE TABLE offered_article_image (
    offered_article_id integer,
    id serial PRIMARY KEY,
    time timestamp,
    username text,
    note text,
    position integer,
    image bytea
);

CREATE TABLE project (
    id text PRIMARY KEY,
    name text,
    constructor text,
    planned_gross_area numeric,
    project_gross_net_factor numeric,
    room_level_gross_net_factor numeric,
    project_designed_gross_area numeric,
    image_large bytea,
    image_small bytea,
    image_small2 bytea,
    image_large_print bytea
);

CREATE TABLE project_file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE project_file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE project_file_map (
    fileid integer,
    project_id text
);

CREATE TABLE project_file_relations (
    project_id text,
    fileid integer,
    classification_id integer
);

CREATE TABLE function_program_project_image (
    project_no text,
    flag_no text,
    group_no text,
    group_element_no text,
    id serial PRIMARY KEY,
    time timestamp,
    username text,
    note text,
    position integer,
    image bytea
);

CREATE TABLE log_project_view (
    project_id text,
    id integer PRIMARY KEY,
    source text,
    field text,
    action text,
    time timestamp,
    old_value text,
    new_value text,
    note text,
    change_list integer,
    username text
);

-- One row per field value of a room's data sheet (id is the room's id; RDSDataMapper).
CREATE TABLE rfp_values (
    id integer NOT NULL,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text,
    source text,
    has_std_data boolean,
    std_text_data text,
    std_numeric_data numeric,
    std_logical_data boolean,
    std_html_data text,
    zone text,
    zone_type text
);

-- A room's own values under the name the data-sheet editor and the VO room classes use (013
-- RoomRdsFieldDataManager.Revert, RoomRDSService.UpdateEnableDisableBy, 003 RFPFieldData, Room): the
-- rfp_values rows that are the room's own; a plain view, so rows are written and deleted through it.
CREATE VIEW rfp_data_room AS
    SELECT id AS room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data,
           has_std_data, std_text_data, std_numeric_data, std_logical_data, std_html_data
    FROM rfp_values WHERE source IS NULL OR source = 'rfp_data_room';

CREATE TABLE rfp_view (
    type text,
    flag_no text,
    group_no text,
    group_element_no text
);

-- A view type copied in the view filter admin window gets its name only: its flags are false, as New writes them.
CREATE TABLE rfp_view_type (
    type text,
    default_type boolean DEFAULT false,
    user_view boolean DEFAULT false
);

CREATE TABLE report_data (
    id integer PRIMARY KEY,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE report_favorite (
    id serial PRIMARY KEY,
    report_id integer,
    username text
);

CREATE TABLE report_level (
    level_id serial PRIMARY KEY,
    name text,
    parent integer,
    description text,
    built_in boolean
);

CREATE TABLE report (
    report_id serial PRIMARY KEY,
    name text,
    description text,
    module text,
    flag_no text,
    parent integer,
    xsl_path text,
    static_choices text,
    created_at timestamp,
    created_by text,
    built_in boolean,
    shared boolean,
    xsl_template_filename text,
    design_template_filename text,
    xsl_template bytea,
    design_template bytea
);

-- The built-in Word and other exports the report tree lists beside the reports (ReportTreeWindow, _Export.Load; type
-- WORDML goes under Word, the rest under other exports), read only.
CREATE TABLE export (
    id serial PRIMARY KEY,
    name text,
    type text,
    module text,
    flag_no text,
    uri text,
    description text
);

CREATE TABLE article_responsibility (
    responsibility text,
    name text
);

-- The status classification entries of a responsibility group (005 SettingsDialogViewModel's responsibility groups
-- page: one multi-select column per status classification type, stored as responsibility/entry rows; 012
-- ArticleResponsibilityClassificationMapMapper also reads the entry's type).
CREATE TABLE article_responsibility_classification_map (
    responsibility text,
    classification_entry_id integer,
    classification_type_id integer
);

CREATE TABLE article_responsibility_file (
    responsibility text,
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE article_responsibility_file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE responsibility_file_relations (
    responsibility integer,
    fileid integer,
    classification_id integer
);

CREATE TABLE room_classification (
    classification_type_id integer,
    room_id integer,
    classification_entry_id integer,
    source text
);

CREATE TABLE room_description_field (
    id integer PRIMARY KEY,
    name text,
    position integer,
    read_only boolean
);

CREATE TABLE room_description (
    room integer,
    name text,
    value text
);

CREATE TABLE room_drawing_name (
    name text,
    description text,
    drawing_name text
);

CREATE TABLE room_equipment_type (
    type integer,
    standard_room_id integer,
    room_id integer,
    equipment_list_type_id integer,
    created_by text
);

CREATE TABLE room_file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE room_file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE room_file_map (
    fileid integer,
    room_id integer
);

CREATE TABLE room_file_relations (
    room_id integer,
    fileid integer,
    classification_id integer
);

CREATE TABLE room_function_structure_name (
    no integer,
    project_id text,
    name text
);

CREATE TABLE zone (
    id serial PRIMARY KEY,
    name text,
    description text,
    classification_reference text,
    color text,
    created timestamp,
    planned_gross_net_factor numeric,
    planned_gross_area numeric,
    designed_gross_area numeric,
    zone_type_id integer,
    created_by text
);

CREATE TABLE rfp_zone_view (
    type text,
    flag_no text,
    group_no text,
    group_element_no text
);

-- A room's (and a room template's) group in a group type: the newer code writes the ids, the VO
-- code and the room mapper's group columns write and read the names (zone_type, zone); the trigger
-- below fills whichever half a writer left out.
CREATE TABLE zone_room_map (
    room integer,
    zone_type_id integer,
    source text,
    zone_id integer,
    zone_type text,
    zone text
);

CREATE TABLE zone_std_room_map (
    room integer,
    zone_type_id integer,
    zone_id integer,
    zone_type text,
    zone text
);

CREATE TABLE zone_type (
    id serial PRIMARY KEY,
    name text,
    description text,
    classification_type text,
    classification_url text,
    created timestamp,
    created_by text,
    enable_areas text
);

CREATE TABLE room_image (
    room_id integer,
    id serial PRIMARY KEY,
    time timestamp,
    username text,
    note text,
    position integer,
    image bytea
);

CREATE TABLE room_function_structure_file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE room_function_structure_file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE room_function_structure_file_map (
    fileid integer,
    level_id integer
);

CREATE TABLE room_function_structure_file_relations (
    level_id integer,
    fileid integer,
    classification_id integer
);

CREATE TABLE function_program_function_structure_image (
    level_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    id serial PRIMARY KEY,
    time timestamp,
    username text,
    note text,
    position integer,
    image bytea
);

CREATE TABLE log_room_function_structure_view (
    level_id integer,
    id integer PRIMARY KEY,
    source text,
    field text,
    action text,
    time timestamp,
    old_value text,
    new_value text,
    note text,
    change_list integer,
    username text
);

CREATE TABLE room_function_structure (
    id serial PRIMARY KEY,
    project_id text,
    no text,
    name text,
    color text,
    parent integer,
    gross_area numeric,
    net_area numeric,
    gross_net_factor numeric,
    designed_gross_area numeric
);

-- The function planner's diagrams (042 Diagram: a level's or, with an empty level, the project's; the drawing as XML
-- and its picture, which 003's FunctionProgramDiagramPicture shows among a level's images); the room level queries
-- count a level's diagrams (003 RoomLevelItemFactory, 042 RemoveRoomLevel).
CREATE TABLE diagram (
    id serial PRIMARY KEY,
    project_id text,
    level_id integer,
    name text,
    description text,
    scale integer,
    data text,
    image bytea
);

-- The function planner's requirements (042 RequirementDefinition/Requirement): kinds of link between levels or rooms,
-- drawn with their strokes (built-in rows hold language keys, user_defined rows plain text; the planner inserts
-- user-defined ones), and the links themselves, each end a level or a room.
CREATE TABLE requirement_definition (
    id serial PRIMARY KEY,
    type text NOT NULL,
    name text NOT NULL,
    user_defined boolean NOT NULL DEFAULT true,
    weight integer,
    stroke_color text,
    stroke_thickness numeric,
    stroke_dash_style text,
    can_invert boolean NOT NULL DEFAULT false,
    inverse_stroke_color text,
    inverse_stroke_thickness numeric,
    inverse_stroke_dash_style text
);

CREATE TABLE requirement_relation (
    id serial PRIMARY KEY,
    from_level integer,
    to_level integer,
    from_room integer,
    to_room integer,
    definition_id integer NOT NULL,
    description text,
    inverse boolean NOT NULL DEFAULT false,
    unit text,
    value integer
);

CREATE TABLE log_room_view (
    room_id integer,
    id integer PRIMARY KEY,
    source text,
    field text,
    action text,
    time timestamp,
    old_value text,
    new_value text,
    note text,
    change_list integer,
    username text
);

CREATE TABLE room (
    id serial PRIMARY KEY,
    room_func_no text,
    arcitect_no text,
    name text,
    description text,
    room_note text,
    drawing_no text,
    user_room_no text,
    drawing_name text,
    deleted boolean NOT NULL DEFAULT false,
    rfp_standard_room integer,
    rfp_type integer DEFAULT 0,
    programmed_sqm numeric,
    actual_sqm numeric,
    treatment_circumference double precision,
    treatment_height double precision,
    level integer,
    created timestamp,
    created_by text,
    room_surface_treatment_type integer DEFAULT 0,
    room_surface_treatment_created timestamp,
    room_surface_treatment_created_by text,
    room_surface_treatment_standard_room integer,
    rfp_created timestamp,
    rfp_created_by text,
    equipment_created timestamp,
    equipment_created_by text,
    no text,
    wall_area_deduction numeric
);

CREATE TABLE room_measurement_type (
    id integer PRIMARY KEY,
    name text,
    position integer,
    read_only boolean,
    data_type text
);

CREATE TABLE room_measurement (
    room_id integer,
    type integer,
    value numeric
);

CREATE TABLE room_name_description (
    name text,
    description text
);

CREATE TABLE room_name (
    name text
);

CREATE TABLE log_standard_room_view (
    standard_room_id integer,
    id integer PRIMARY KEY,
    source text,
    field text,
    action text,
    time timestamp,
    old_value text,
    new_value text,
    note text,
    change_list integer,
    username text
);

CREATE TABLE standard_room_classification (
    classification_type_id integer,
    standard_room_id integer,
    classification_entry_id integer
);

CREATE TABLE standard_room_description_field (
    id integer PRIMARY KEY,
    name text,
    position integer,
    read_only boolean
);

CREATE TABLE standard_room_description (
    room integer,
    name text,
    value text
);

CREATE TABLE standard_room_file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE standard_room_file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE standard_room_file_map (
    fileid integer,
    room_id integer
);

CREATE TABLE standard_room_file_relations (
    room_id integer,
    fileid integer,
    classification_id integer
);

CREATE TABLE standard_room_image (
    room_id integer,
    id serial PRIMARY KEY,
    time timestamp,
    username text,
    note text,
    position integer,
    image bytea
);

-- Room templates are numbered from the rooms' sequence (room_id_seq, as 021's template importers
-- number them), so an id names either a room or a template (copy_equipment, copy_rfp).
CREATE TABLE standard_room (
    id integer PRIMARY KEY DEFAULT nextval('room_id_seq'),
    room_func_no text,
    name text,
    description text,
    room_note text,
    programmed_sqm numeric,
    template_type text,
    equipment_list_type_id integer,
    created timestamp,
    created_by text
);

CREATE TABLE rfp_std_values (
    room integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

-- A room template's values under the name 021's VO template importers write them (rfp_data_std_room).
CREATE VIEW rfp_data_std_room AS SELECT * FROM rfp_std_values;

CREATE TABLE article_sub_category (
    id serial PRIMARY KEY,
    name text,
    article_level_id integer
);

CREATE TABLE article_sub_article (
    parent_id integer,
    sub_id integer,
    category_id integer,
    quantity integer,
    quantity_calculate boolean
);

CREATE TABLE system_classification (
    classification_type_id integer,
    system_id integer,
    classification_entry_id integer
);

CREATE TABLE system_data (
    system_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE system_file_relations (
    system_id integer,
    fileid integer,
    classification_id integer
);

CREATE TABLE system_file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp,
    uploaded_by text,
    updated timestamp,
    updated_by text
);

CREATE TABLE system_file_classification_map (
    fileid integer,
    classification_id integer
);

CREATE TABLE system_file_map (
    fileid integer,
    system_id integer
);

CREATE TABLE system_occurrence_map (
    system_id integer,
    occurrence_id integer
);

CREATE TABLE article_std_room_quantity (
    room_id integer,
    article_id integer,
    quantity_id integer DEFAULT nextval('article_room_quantity_seq'),
    category_id integer,
    quantity integer,
    comment text,
    table_name text,
    occurrence_permission integer,
    sub_id text,
    equipment_list_type_id integer,
    owner text,
    priority text
);

CREATE TABLE tender_data (
    tender_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE article_tender_structure (
    level_id serial PRIMARY KEY,
    no text,
    name text,
    parent integer,
    type text,
    tender_demands text
);

CREATE TABLE tender (
    tender_id serial PRIMARY KEY,
    name text,
    tender_no text,
    locked boolean,
    budget_price numeric,
    budget_price_option numeric,
    note text,
    progress_comment text,
    conclusion text,
    created timestamp,
    last_changed timestamp,
    created_by text,
    last_changed_by text,
    tender_structure_id integer,
    project_id text
);

CREATE TABLE tender_article (
    article_id integer,
    tender_id integer,
    name text,
    price numeric,
    lifetime integer,
    lifetime_comment text,
    note text,
    progress_comment text,
    conclusion text,
    PRIMARY KEY (article_id, tender_id)
);

CREATE TABLE offered_article (
    offered_article_id serial PRIMARY KEY,
    tender_id integer,
    supplier_id integer,
    manufacturer_id integer,
    article_id integer,
    price numeric,
    currency text,
    article_no text,
    article_name text,
    article_model text,
    fabricate text,
    comment text,
    evaluation text,
    alternative_to integer,
    alternative_no text,
    oa_status text,
    part_of integer
);

CREATE TABLE offered_article_data (
    offered_article_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE VIEW purchase_occurrence_view AS SELECT * FROM occurrence;

CREATE VIEW template_occurrence_view AS SELECT * FROM article_std_room_quantity;

-- Closures of the parent links that the services' SQL reads (every ancestor with every descendant,
-- a row's own id not included).
CREATE VIEW room_function_structure_tree_helper AS
WITH RECURSIVE t(parent_id, child_id) AS (
    SELECT parent, id FROM room_function_structure WHERE parent IS NOT NULL
    UNION SELECT t.parent_id, c.id FROM t JOIN room_function_structure c ON c.parent = t.child_id)
SELECT parent_id, child_id FROM t;

CREATE VIEW article_func_structure_tree_helper AS
WITH RECURSIVE t(parent_id, child_id) AS (
    SELECT parent, level_id FROM article_func_structure WHERE parent IS NOT NULL
    UNION SELECT t.parent_id, c.level_id FROM t JOIN article_func_structure c ON c.parent = t.child_id)
SELECT parent_id, child_id FROM t;

CREATE VIEW classification_entry_tree_helper AS
WITH RECURSIVE t(parent_id, child_id) AS (
    SELECT parent_id, id FROM classification_entry WHERE parent_id IS NOT NULL
    UNION SELECT t.parent_id, c.id FROM t JOIN classification_entry c ON c.parent_id = t.child_id)
SELECT parent_id, child_id FROM t;

CREATE VIEW file_classification_tree_helper AS
WITH RECURSIVE t(parent_id, child_id) AS (
    SELECT parent_id, id FROM file_classification WHERE parent_id IS NOT NULL
    UNION SELECT t.parent_id, c.id FROM t JOIN file_classification c ON c.parent_id = t.child_id)
SELECT parent_id, child_id FROM t;

-- The path of names from the root of each document classification, joined by '->' (the mappers
-- replace that separator for display).
CREATE VIEW file_classification_tree_path_helper AS
WITH RECURSIVE p(id, full_path) AS (
    SELECT id, name FROM file_classification WHERE parent_id IS NULL OR parent_id = 0
    UNION ALL SELECT c.id, p.full_path || '->' || c.name FROM p JOIN file_classification c ON c.parent_id = p.id)
SELECT id, full_path FROM p;

CREATE VIEW article_children AS
WITH RECURSIVE t(parent_id, child_id) AS (
    SELECT parent_id, sub_id FROM article_sub_article
    UNION SELECT t.parent_id, s.sub_id FROM t JOIN article_sub_article s ON s.parent_id = t.child_id)
SELECT parent_id, child_id FROM t;

-- The layouts of the dynamic forms, one set per area (flags are the tabs), as the IDynCacheSettings
-- queries and DynamicCacheBuilder read them.
DO $$
DECLARE p text;
BEGIN
    FOREACH p IN ARRAY ARRAY['article', 'function_program', 'purchase', 'report', 'rfp', 'room_surface_treatment', 'system', 'tdb'] LOOP
        EXECUTE format('CREATE TABLE %I (flag_no text, name text, flag_position integer, flag_template text, placement text)', p || '_flag');
        EXECUTE format('CREATE TABLE %I (flag_no text, group_no text, frame text, group_help_text text, group_label text, pos_column integer, pos_row integer, group_template text)', p || '_group');
        EXECUTE format('CREATE TABLE %I (flag_no text, group_no text, group_element_no text, group_element_help_text text, group_element_label text, group_element_position integer, group_element_template text, label_owner_alignment integer, element_type text)', p || '_group_element');
        EXECUTE format('CREATE TABLE %I (flag_no text, group_no text, group_element_no text, field_no text, description text, type text, default_num integer, default_logic boolean, default_char text, data_enum text[], disabled_by text[], gui_num integer, gui_logic boolean, gui_char text, is_gui boolean, field_label text, field_position integer, field_label_show integer, read_only boolean, calculate_func oid, calculate_field text, ifc_propertyset_name text, ifc_property_name text, width integer, height integer, owner_alignment integer, guid text, data_type integer)', p || '_field');
    END LOOP;
END $$;

-- The tabs a user may see: a user with rows in a flag map sees only those tabs (as User reads it).
CREATE TABLE user_article_flag_map (username text, flag_no text);
CREATE TABLE user_rfp_flag_map (username text, flag_no text);

CREATE FUNCTION can_access_this_article_flag(flag text) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT NOT EXISTS (SELECT 1 FROM user_article_flag_map WHERE username = current_user)
        OR EXISTS (SELECT 1 FROM user_article_flag_map WHERE username = current_user AND flag_no = flag) $$;

CREATE FUNCTION can_access_this_rfp_flag(flag text) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT NOT EXISTS (SELECT 1 FROM user_rfp_flag_map WHERE username = current_user)
        OR EXISTS (SELECT 1 FROM user_rfp_flag_map WHERE username = current_user AND flag_no = flag) $$;

-- Room surface treatment tabs have no per-user map.
CREATE FUNCTION can_access_this_room_surface_treatment_flag(flag text) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT true $$;

-- Room level numbers and depth, as RoomLevelMapper selects them: the full number joins the numbers
-- from the root down with "." (as the room import builds it), a root level has depth 1 (the depth
-- names room_function_structure_name.no).
CREATE FUNCTION full_room_level_no(level_id integer) RETURNS text LANGUAGE sql STABLE AS $$
    WITH RECURSIVE up(id, parent, no, depth) AS (
        SELECT id, parent, no, 0 FROM room_function_structure WHERE id = level_id
        UNION ALL SELECT r.id, r.parent, r.no, up.depth + 1 FROM up JOIN room_function_structure r ON r.id = up.parent)
    SELECT string_agg(no, '.' ORDER BY depth DESC) FROM up $$;

CREATE FUNCTION full_room_level_no_and_name(level_id integer) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT full_room_level_no(id) || ' ' || name FROM room_function_structure WHERE id = level_id $$;

CREATE FUNCTION room_level_depth(level_id integer) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT 1 + count(*)::integer FROM room_function_structure_tree_helper WHERE child_id = level_id $$;

-- The same for item levels (ArticleLevelMapper's full_no and depth).
CREATE FUNCTION full_article_level_no(level_id integer) RETURNS text LANGUAGE sql STABLE AS $$
    WITH RECURSIVE up(id, parent, no, depth) AS (
        SELECT a.level_id, a.parent, a.no, 0 FROM article_func_structure a WHERE a.level_id = full_article_level_no.level_id
        UNION ALL SELECT a.level_id, a.parent, a.no, up.depth + 1 FROM up JOIN article_func_structure a ON a.level_id = up.parent)
    SELECT string_agg(no, '.' ORDER BY depth DESC) FROM up $$;

CREATE FUNCTION article_level_depth(level_id integer) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT 1 + count(*)::integer FROM article_func_structure_tree_helper WHERE child_id = level_id $$;

-- The status text of one equipment list in one room (room_equipment_type.type 1, 2, 3 or no row).
CREATE FUNCTION room_equipment_type(room integer, list integer) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT COALESCE((SELECT CASE type WHEN 1 THEN 'Unique' WHEN 2 THEN 'From template' WHEN 3 THEN 'Derived from template' END
        FROM room_equipment_type WHERE room_id = room AND equipment_list_type_id = list), 'Not Created') $$;

-- A system's members, each marked whether the system is its primary system (DeleteSystemService).
CREATE VIEW system_occurrence_map_with_primary AS
SELECT m.system_id, m.occurrence_id,
       EXISTS (SELECT 1 FROM primary_system p WHERE p.system_id = m.system_id AND p.occurrence_id = m.occurrence_id) AS is_primary
FROM system_occurrence_map m;

-- Change lists that logs can be tied to (ChangeListMapper); the creator and time are set here.
CREATE TABLE change_list (
    id serial PRIMARY KEY,
    name text,
    description text,
    created timestamp DEFAULT now(),
    created_by text DEFAULT current_user
);

-- A room's own data sheet (RoomRDSService.CreateUniqueRDS): the room leaves its template.
CREATE FUNCTION create_unique_rfp(room_id integer) RETURNS boolean AS $$
    UPDATE room SET rfp_type = 1, rfp_standard_room = NULL WHERE id = room_id;
    SELECT true;
$$ LANGUAGE sql;

-- Removes a room's data sheet and its values (RoomRDSService.DeleteRDS).
CREATE FUNCTION delete_rfp(room_id integer) RETURNS boolean AS $$
    DELETE FROM rfp_values WHERE id = room_id;
    UPDATE room SET rfp_type = 0, rfp_standard_room = NULL WHERE id = room_id;
    SELECT true;
$$ LANGUAGE sql;

-- The projects a user may open (014 galteNix's users window: a user with rows here sees only those projects, a user
-- without any sees all), which the login's project list reads through can_see_this_project.
CREATE TABLE user_project_map (username text, project_id text);
CREATE FUNCTION can_see_this_project(project_id text) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT NOT EXISTS (SELECT 1 FROM user_project_map WHERE username = current_user)
        OR EXISTS (SELECT 1 FROM user_project_map m WHERE m.username = current_user AND m.project_id = can_see_this_project.project_id) $$;


-- Password change of the logged-in user (UserDataPersister).
CREATE FUNCTION change_pw(pw text) RETURNS boolean AS $$
BEGIN
    EXECUTE format('ALTER ROLE %I PASSWORD %L', current_user, pw);
    RETURN true;
END $$ LANGUAGE plpgsql;

-- Item copies (ArticleServices.Copy, CopyArticleSpecificationService): the specification of one item
-- replaces another's; an item copy is a new row with the same values and specification.
CREATE FUNCTION copy_article_spec(from_article_id integer, to_article_id integer) RETURNS boolean AS $$
BEGIN
    DELETE FROM article_data WHERE article_id = to_article_id;
    INSERT INTO article_data (article_id, inherited_from, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT to_article_id, inherited_from, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM article_data WHERE article_id = from_article_id;
    RETURN true;
END $$ LANGUAGE plpgsql;

CREATE FUNCTION copy_article(from_article_id integer) RETURNS integer AS $$
DECLARE new_id integer;
BEGIN
    INSERT INTO article (article_permission, no, name, bim_id, price, price_date, price_comment, price_reference, bip, to_be_drawn,
                         spesification_note, run_no, classification_number, responsibility, budget_group, created_by, nkkn_group, parent_id, tender_id, level_id,
                         ns3420_code, ns3420_text, ns3420_revision, ns3420_sub_text, ns3420_runno)
    SELECT article_permission, no, name, bim_id, price, price_date, price_comment, price_reference, bip, to_be_drawn,
           spesification_note, run_no, classification_number, responsibility, budget_group, current_user, nkkn_group, parent_id, tender_id, level_id,
           ns3420_code, ns3420_text, ns3420_revision, ns3420_sub_text, ns3420_runno
    FROM article WHERE article_id = from_article_id
    RETURNING article_id INTO new_id;
    PERFORM copy_article_spec(from_article_id, new_id);
    RETURN new_id;
END $$ LANGUAGE plpgsql;

-- The items of a level numbered 1, 2, 3... in their present order (ArticleLevelService.RenumberArticles).
CREATE FUNCTION renumber_articles(level integer) RETURNS boolean AS $$
    UPDATE article a SET no = n.rn::text
    FROM (SELECT article_id, row_number() OVER (ORDER BY no, article_id) AS rn FROM article WHERE level_id = level) n
    WHERE a.article_id = n.article_id;
    SELECT true $$ LANGUAGE sql;


-- The classification entries the user may set, with the user's permission for each (filters ask
-- for permission <= the level wanted), and one row with a null id per type where the value may be
-- left unset (UserClassificationEntriesCache, ClassificationEntryFilters): every entry and every
-- type with write permission, in this plain form.
CREATE VIEW classification_entry_user_can_set_view AS
SELECT id, type_id, 1 AS permission FROM classification_entry
UNION ALL
SELECT NULL::integer, id, 1 FROM classification_type;

-- A room marked deleted (RoomDeletionService.MarkRoomAsDeleted): the reason goes into the room's
-- log.
CREATE FUNCTION delete_room(deleted_room integer, reason text) RETURNS boolean AS $$
BEGIN
    UPDATE room SET deleted = true WHERE id = deleted_room;
    INSERT INTO log_room_view (room_id, id, source, field, action, time, old_value, new_value, note, username)
    SELECT deleted_room, COALESCE(max(id), 0) + 1, 'room', 'deleted', 'Deleted', now(), 'false', 'true', reason, current_user
    FROM log_room_view;
    RETURN EXISTS (SELECT 1 FROM room WHERE id = deleted_room);
END $$ LANGUAGE plpgsql;

-- The item list of one room or room template copied onto another (EquipmentListService.Copy and the
-- copy services); a list the target has is replaced. A room's list is its room_equipment_type row and
-- occurrences, a template's its article_std_room_quantity rows; room and template ids come from one
-- sequence, so the target's id tells which it is and only one of the sources below has rows. Each copied row takes a
-- new quantity id: read plainly, a quantity id names one room's or template's row, so that the splits, whose callers
-- give the quantity id alone, stay in the room or template the row is in (so too create_dependent_equipment and
-- copy_standard_room).
CREATE FUNCTION copy_equipment(from_room integer, to_room integer, list integer) RETURNS boolean AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM standard_room WHERE id = to_room) THEN
        DELETE FROM article_std_room_quantity WHERE room_id = to_room AND equipment_list_type_id = list;
        INSERT INTO article_std_room_quantity (room_id, article_id, category_id, quantity, comment, occurrence_permission,
                                               equipment_list_type_id, owner, priority)
        SELECT to_room, article_id, category_id, quantity, comment, occurrence_permission, list, owner, priority
        FROM occurrence WHERE room_id = from_room AND equipment_list_type_id = list AND parent_occurrence_id IS NULL
        UNION ALL
        SELECT to_room, article_id, category_id, quantity, comment, occurrence_permission, list, owner, priority
        FROM article_std_room_quantity WHERE room_id = from_room AND equipment_list_type_id = list;
        RETURN true;
    END IF;
    PERFORM delete_equipment(to_room, list);
    INSERT INTO room_equipment_type (type, standard_room_id, room_id, equipment_list_type_id, created_by)
    SELECT type, standard_room_id, to_room, list, current_user FROM room_equipment_type
    WHERE room_id = from_room AND equipment_list_type_id = list;
    INSERT INTO occurrence (quantity, existing_quantity, comment, classification_number, run_no, occurrence_name,
                            source, category_id, equipment_list_type_id, project_id, room_id, article_id, product_id,
                            occurrence_permission, owner, priority, article_sub_category_id, responsibility)
    SELECT quantity, existing_quantity, comment, classification_number, run_no, occurrence_name,
           source, category_id, equipment_list_type_id, project_id, to_room, article_id, product_id,
           occurrence_permission, owner, priority, article_sub_category_id, responsibility
    FROM occurrence WHERE room_id = from_room AND equipment_list_type_id = list AND parent_occurrence_id IS NULL;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- Merging a room's items into another (013 CompareOccurrencesService, MergeOccurrencesService): the
-- two rooms' occurrences are paired by item and list (first with first, and so on), one result per pair
-- or lone occurrence, read back as one text of tuples such as (12,7,SourceEqualsTarget)(9,,OnlyExistsForSource).
CREATE TYPE occurrence_comparison_result AS (source_occurrence_id integer, target_occurrence_id integer, status text);

CREATE FUNCTION compare_occurrences_in_rooms(source_room integer, target_room integer) RETURNS text LANGUAGE sql STABLE AS $$
    WITH s AS (SELECT occurrence_id, article_id, equipment_list_type_id,
                      row_number() OVER (PARTITION BY article_id, equipment_list_type_id ORDER BY occurrence_id) AS n
               FROM occurrence WHERE room_id = source_room AND parent_occurrence_id IS NULL),
         t AS (SELECT occurrence_id, article_id, equipment_list_type_id,
                      row_number() OVER (PARTITION BY article_id, equipment_list_type_id ORDER BY occurrence_id) AS n
               FROM occurrence WHERE room_id = target_room AND parent_occurrence_id IS NULL)
    SELECT COALESCE(string_agg(ROW(s.occurrence_id, t.occurrence_id,
                                   CASE WHEN t.occurrence_id IS NULL THEN 'OnlyExistsForSource'
                                        WHEN s.occurrence_id IS NULL THEN 'OnlyExistsForTarget'
                                        ELSE 'SourceEqualsTarget' END)::occurrence_comparison_result::text, ''), '')
    FROM s FULL JOIN t ON s.article_id = t.article_id AND s.equipment_list_type_id = t.equipment_list_type_id AND s.n = t.n $$;

-- The chosen results merged into the room kept: a pair's source quantities are added to its target's
-- and the source occurrence goes; a lone source occurrence moves into the room with its sub-occurrences.
CREATE FUNCTION merge_equipment(target_room integer, results occurrence_comparison_result[]) RETURNS boolean AS $$
BEGIN
    UPDATE occurrence o SET quantity = COALESCE(o.quantity, 0) + COALESCE(s.quantity, 0),
                            existing_quantity = COALESCE(o.existing_quantity, 0) + COALESCE(s.existing_quantity, 0)
    FROM unnest(results) r JOIN occurrence s ON s.occurrence_id = r.source_occurrence_id
    WHERE o.occurrence_id = r.target_occurrence_id;
    DELETE FROM occurrence WHERE occurrence_id IN (SELECT source_occurrence_id FROM unnest(results) WHERE target_occurrence_id IS NOT NULL)
        OR parent_occurrence_id IN (SELECT source_occurrence_id FROM unnest(results) WHERE target_occurrence_id IS NOT NULL);
    UPDATE occurrence SET room_id = target_room
    WHERE occurrence_id IN (SELECT source_occurrence_id FROM unnest(results) WHERE target_occurrence_id IS NULL)
       OR parent_occurrence_id IN (SELECT source_occurrence_id FROM unnest(results) WHERE target_occurrence_id IS NULL);
    RETURN true;
END $$ LANGUAGE plpgsql;

-- A room's item list removed with its occurrences (EquipmentListService.Delete).
CREATE FUNCTION delete_equipment(room integer, list integer) RETURNS boolean AS $$
BEGIN
    DELETE FROM occurrence WHERE room_id = room AND equipment_list_type_id = list;
    DELETE FROM room_equipment_type WHERE room_id = room AND equipment_list_type_id = list;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- An item list of the room's own (type 1, EquipmentListService.CreateUnique); a room that has the
-- list already keeps it.
CREATE FUNCTION create_unique_equipment(room integer, list integer) RETURNS boolean AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM room_equipment_type WHERE room_id = room AND equipment_list_type_id = list) THEN
        RETURN false;
    END IF;
    INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id, created_by) VALUES (1, room, list, current_user);
    RETURN true;
END $$ LANGUAGE plpgsql;

-- A room's item list taken from a room template (type 2: the template's items count, the room
-- holds no occurrences of its own; EquipmentListService.CreateStandard).
CREATE FUNCTION create_inherited_equipment(room integer, std_room integer, list integer) RETURNS boolean AS $$
BEGIN
    PERFORM delete_equipment(room, list);
    INSERT INTO room_equipment_type (type, standard_room_id, room_id, equipment_list_type_id, created_by)
    VALUES (2, std_room, room, list, current_user);
    RETURN true;
END $$ LANGUAGE plpgsql;

-- A room's item list derived from a room template (type 3): the template's items become the
-- room's occurrences (EquipmentListService.CreateDerived), each with a new quantity id (as copy_equipment's).
CREATE FUNCTION create_dependent_equipment(room integer, std_room integer, list integer) RETURNS boolean AS $$
BEGIN
    PERFORM delete_equipment(room, list);
    INSERT INTO room_equipment_type (type, standard_room_id, room_id, equipment_list_type_id, created_by)
    VALUES (3, std_room, room, list, current_user);
    INSERT INTO occurrence (quantity, comment, source, category_id, equipment_list_type_id, room_id, article_id,
                            occurrence_permission, owner, priority)
    SELECT quantity, comment, 'standard_room', category_id, list, room, article_id, occurrence_permission, owner, priority
    FROM article_std_room_quantity WHERE room_id = std_room AND equipment_list_type_id = list;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- Room copies (RoomService.Copy): each room copied count times onto a level, with its data sheet
-- values, classifications, measurements and item lists; the number goes with it only when asked;
-- "mark" marks the originals deleted with the reason. Returns the new ids.
CREATE FUNCTION copy_rooms(room_ids integer[], new_level integer, mark boolean, reason text, keep_run_no boolean, copies integer)
RETURNS integer[] AS $$
DECLARE src integer; new_id integer; n integer; list integer; result integer[] := '{}';
BEGIN
    FOREACH src IN ARRAY room_ids LOOP
        FOR n IN 1..GREATEST(copies, 1) LOOP
            INSERT INTO room (room_func_no, arcitect_no, name, description, room_note, drawing_no, user_room_no, drawing_name,
                              rfp_standard_room, rfp_type, programmed_sqm, actual_sqm, treatment_circumference, treatment_height,
                              level, created, created_by)
            SELECT CASE WHEN keep_run_no THEN room_func_no END, arcitect_no, name, description, room_note, drawing_no, user_room_no,
                   drawing_name, rfp_standard_room, rfp_type, programmed_sqm, actual_sqm, treatment_circumference, treatment_height,
                   new_level, now(), current_user
            FROM room WHERE id = src
            RETURNING id INTO new_id;
            IF new_id IS NULL THEN
                RAISE EXCEPTION 'Room % does not exist', src;
            END IF;
            INSERT INTO rfp_values (id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data, source)
            SELECT new_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data, source
            FROM rfp_values WHERE id = src;
            INSERT INTO room_classification (classification_type_id, room_id, classification_entry_id, source)
            SELECT classification_type_id, new_id, classification_entry_id, source FROM room_classification WHERE room_id = src;
            INSERT INTO room_measurement (room_id, type, value) SELECT new_id, type, value FROM room_measurement WHERE room_id = src;
            FOR list IN SELECT equipment_list_type_id FROM room_equipment_type WHERE room_id = src LOOP
                PERFORM copy_equipment(src, new_id, list);
            END LOOP;
            result := result || new_id;
        END LOOP;
        IF mark THEN
            PERFORM delete_room(src, reason);
        END IF;
    END LOOP;
    RETURN result;
END $$ LANGUAGE plpgsql;

-- Whether a room level lies below another (RoomLevelService.IsRoomLevelParentOfOtherRoomLevel).
CREATE FUNCTION room_level_is_child(parent_level integer, child_level integer) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT EXISTS (SELECT 1 FROM room_function_structure_tree_helper WHERE parent_id = parent_level AND child_id = child_level) $$;

-- The rooms on a level and on its sublevels (RoomLevelService.GetRoomsBelowRoomLevel reads them
-- as records of one int4 column).
CREATE FUNCTION get_room_below_level(level_id integer) RETURNS SETOF record LANGUAGE sql STABLE AS $$
    SELECT id FROM room WHERE NOT deleted AND (level = level_id
        OR level IN (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = level_id)) $$;

-- An administrator's delete of a room level with rooms or sublevels (010 DeleteRoomLevelCommand and 003 RoomLevel
-- after the second confirmation, 003 RoomLevelTopItem for a project's levels): the level, its sublevels and the
-- rooms on them, as RoomDeletionService deletes rooms.
CREATE FUNCTION delete_room_level(level_id integer) RETURNS void LANGUAGE sql AS $$
    DELETE FROM room WHERE level = level_id
        OR level IN (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = level_id);
    DELETE FROM room_function_structure WHERE id = level_id
        OR id IN (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = level_id) $$;

-- A copy of a room level with its rooms and sublevels under another level, or at the root of a
-- project when the target level is null (RoomLevelService.CopyRoomLevelInto*). Returns the new id.
CREATE FUNCTION copy_room_level(source_level integer, target_level integer, target_project text, source_no text) RETURNS integer AS $$
DECLARE new_id integer; child record;
BEGIN
    INSERT INTO room_function_structure (project_id, no, name, color, parent, gross_area, net_area, gross_net_factor, designed_gross_area)
    SELECT target_project, source_no, name, color, target_level, gross_area, net_area, gross_net_factor, designed_gross_area
    FROM room_function_structure WHERE id = source_level
    RETURNING id INTO new_id;
    IF new_id IS NULL THEN
        RAISE EXCEPTION 'Room level % does not exist', source_level;
    END IF;
    PERFORM copy_rooms(ARRAY(SELECT id FROM room WHERE level = source_level AND NOT deleted ORDER BY id), new_id, false, '', true, 1);
    FOR child IN SELECT id, no FROM room_function_structure WHERE parent = source_level ORDER BY id LOOP
        PERFORM copy_room_level(child.id, new_id, target_project, child.no);
    END LOOP;
    RETURN new_id;
END $$ LANGUAGE plpgsql;

-- A copy of an occurrence in the same room and list with the quantities given, its data and
-- classifications (CopyOccurrenceService). Returns the new id. The copy names the source's current
-- version (occurrence_version, kept by a trigger below) in occurrence_copied_from.
CREATE FUNCTION copy_occurrence(from_occurrence integer, new_quantity integer, new_existing_quantity integer) RETURNS integer AS $$
DECLARE new_id integer;
BEGIN
    INSERT INTO occurrence (quantity_id, quantity, existing_quantity, comment, classification_number, occurrence_name, to_tender,
                            source, category_id, parent_occurrence_id, equipment_list_type_id, project_id, room_id, article_id,
                            product_id, occurrence_permission, owner, priority, article_sub_category_id, responsibility)
    SELECT quantity_id, new_quantity, new_existing_quantity, comment, classification_number, occurrence_name, to_tender,
           source, category_id, parent_occurrence_id, equipment_list_type_id, project_id, room_id, article_id,
           product_id, occurrence_permission, owner, priority, article_sub_category_id, responsibility
    FROM occurrence WHERE occurrence_id = from_occurrence
    RETURNING occurrence_id INTO new_id;
    IF new_id IS NULL THEN
        RAISE EXCEPTION 'Occurrence % does not exist', from_occurrence;
    END IF;
    INSERT INTO occurrence_data (occurrence_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT new_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM occurrence_data WHERE occurrence_id = from_occurrence;
    INSERT INTO occurrence_classification (classification_type_id, occurrence_id, classification_entry_id)
    SELECT classification_type_id, new_id, classification_entry_id FROM occurrence_classification WHERE occurrence_id = from_occurrence;
    INSERT INTO occurrence_copied_from (occurrence_id, from_version_id)
    SELECT new_id, version FROM occurrence_version WHERE occurrence_id = from_occurrence AND version_end = 'infinity';
    RETURN new_id;
END $$ LANGUAGE plpgsql;

-- The add-ins' occurrence stores (StorageOccurrence.Copy, the split of A4/R8) name the same copy so.
CREATE FUNCTION copy_article_occurrence_by_occurrence_id(from_occurrence integer, new_quantity integer, new_existing_quantity integer) RETURNS integer
LANGUAGE sql AS $$ SELECT copy_occurrence(from_occurrence, new_quantity, new_existing_quantity) $$;

-- A copy of a system (CopySystemService): its data and classifications, and a copy of its
-- component occurrence, which leads the new system as its primary member. Returns the new id.
CREATE FUNCTION copy_system(from_system integer) RETURNS integer AS $$
DECLARE new_id integer; component integer;
BEGIN
    SELECT CASE WHEN base_occurrence_id IS NOT NULL
                THEN copy_occurrence(base_occurrence_id, o.quantity, o.existing_quantity) END
    INTO component
    FROM system s LEFT JOIN occurrence o ON o.occurrence_id = s.base_occurrence_id WHERE s.id = from_system;
    INSERT INTO system (number, name, base_occurrence_id, description, project_id)
    SELECT number, name, component, description, project_id FROM system WHERE id = from_system
    RETURNING id INTO new_id;
    IF new_id IS NULL THEN
        RAISE EXCEPTION 'System % does not exist', from_system;
    END IF;
    INSERT INTO system_data (system_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT new_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM system_data WHERE system_id = from_system;
    INSERT INTO system_classification (classification_type_id, system_id, classification_entry_id)
    SELECT classification_type_id, new_id, classification_entry_id FROM system_classification WHERE system_id = from_system;
    IF component IS NOT NULL THEN
        INSERT INTO system_occurrence_map (system_id, occurrence_id) VALUES (new_id, component);
        INSERT INTO primary_system (system_id, occurrence_id) VALUES (new_id, component);
    END IF;
    RETURN new_id;
END $$ LANGUAGE plpgsql;

-- The data sheet status of a room as text (RoomService.ReloadRDSStatus; rfp_type 0-4).
CREATE FUNCTION room_rfp_type(room_id integer) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT CASE rfp_type WHEN 1 THEN 'Unique' WHEN 2 THEN 'From template' WHEN 3 THEN 'Derived from template'
                         WHEN 4 THEN 'Copied' ELSE 'Not Created' END
    FROM room WHERE id = room_id $$;

-- A room's data sheet taken from a room template (type 2): the template's values count, the
-- room keeps none of its own (RoomRDSService.CreateStandardRDS).
CREATE FUNCTION create_inherited_rfp(to_room integer, std_room integer) RETURNS boolean AS $$
BEGIN
    DELETE FROM rfp_values WHERE id = to_room;
    UPDATE room SET rfp_type = 2, rfp_standard_room = std_room WHERE id = to_room;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- A room's data sheet derived from a room template (type 3): the template's values become the
-- room's own, each remembering the template's value (RoomRDSService.CreateDerivedRDS).
CREATE FUNCTION create_dependent_rfp(to_room integer, std_room integer) RETURNS boolean AS $$
BEGIN
    DELETE FROM rfp_values WHERE id = to_room;
    INSERT INTO rfp_values (id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data,
                            source, has_std_data, std_text_data, std_numeric_data, std_logical_data, std_html_data)
    SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data,
           'rfp_data_room', true, text_data, numeric_data, logical_data, html_data
    FROM rfp_std_values WHERE room = std_room;
    UPDATE room SET rfp_type = 3, rfp_standard_room = std_room WHERE id = to_room;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- A room's data sheet made a copy of another room's: the values are copied and the sheet is the
-- room's own (RoomRDSService.CopyRDS).
CREATE FUNCTION create_rfp_same_as_room(to_room integer, from_room integer) RETURNS boolean AS $$
BEGIN
    DELETE FROM rfp_values WHERE id = to_room;
    INSERT INTO rfp_values (id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data, source)
    SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data, 'rfp_data_room'
    FROM rfp_values WHERE id = from_room AND (source IS NULL OR source = 'rfp_data_room');
    UPDATE room SET rfp_type = 1 WHERE id = to_room;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- One data-sheet field copied onto another sheet (013 RoomRDSService.CopyRDSParts; 014/021 RoomManager): 'U'
-- between rooms' own values, 'S' between room templates (the callers' follow-up rows go to rfp_data_room and
-- rfp_data_std_room alike); the target's value is replaced, or removed when the source has none.
CREATE FUNCTION copy_rfp_field(from_id integer, to_id integer, kind text, flag text, grp text, element text, field text) RETURNS boolean AS $$
BEGIN
    IF kind = 'S' THEN
        DELETE FROM rfp_std_values WHERE room = to_id AND (flag_no, group_no, group_element_no, field_no) = (flag, grp, element, field);
        INSERT INTO rfp_std_values (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
        SELECT to_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
        FROM rfp_std_values WHERE room = from_id AND (flag_no, group_no, group_element_no, field_no) = (flag, grp, element, field);
    ELSE
        DELETE FROM rfp_data_room WHERE room = to_id AND (flag_no, group_no, group_element_no, field_no) = (flag, grp, element, field);
        INSERT INTO rfp_data_room (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
        SELECT to_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
        FROM rfp_data_room WHERE room = from_id AND (flag_no, group_no, group_element_no, field_no) = (flag, grp, element, field);
    END IF;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- A data sheet's values copied from a room or room template onto another (013 RoomTemplateService's
-- room data copies, 003 AbstractRoom.CopyRFP/CopyRFPFrom); the target's values are replaced and a room
-- target's sheet becomes its own. A room taking its sheet from a template (type 2) gives the template's
-- values. Room and template ids come from one sequence, so the target's id tells which it is.
CREATE FUNCTION copy_rfp(from_room integer, to_room integer) RETURNS boolean AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM standard_room WHERE id = to_room) THEN
        DELETE FROM rfp_std_values WHERE room = to_room;
        INSERT INTO rfp_std_values (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
        SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
        FROM rfp_data_room WHERE room = from_room
        UNION ALL
        SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
        FROM rfp_std_values WHERE room = from_room OR room = (SELECT rfp_standard_room FROM room WHERE id = from_room AND rfp_type = 2);
    ELSE
        DELETE FROM rfp_data_room WHERE room = to_room;
        INSERT INTO rfp_data_room (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
        SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
        FROM rfp_data_room WHERE room = from_room
        UNION ALL
        SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
        FROM rfp_std_values WHERE room = from_room OR room = (SELECT rfp_standard_room FROM room WHERE id = from_room AND rfp_type = 2);
        UPDATE room SET rfp_type = 1 WHERE id = to_room;
    END IF;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- A copy of a room template (RoomTemplateService.Copy): its data sheet values, items (with new quantity ids, as
-- copy_equipment's) and classifications. Returns the new id.
CREATE FUNCTION copy_standard_room(from_template integer) RETURNS integer AS $$
DECLARE new_id integer;
BEGIN
    INSERT INTO standard_room (room_func_no, name, description, room_note, programmed_sqm, template_type, equipment_list_type_id, created, created_by)
    SELECT room_func_no, name, description, room_note, programmed_sqm, template_type, equipment_list_type_id, now(), NULL
    FROM standard_room WHERE id = from_template
    RETURNING id INTO new_id;
    IF new_id IS NULL THEN
        RAISE EXCEPTION 'Room template % does not exist', from_template;
    END IF;
    INSERT INTO rfp_std_values (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT new_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM rfp_std_values WHERE room = from_template;
    INSERT INTO article_std_room_quantity (room_id, article_id, category_id, quantity, comment, table_name, occurrence_permission,
                                           sub_id, equipment_list_type_id, owner, priority)
    SELECT new_id, article_id, category_id, quantity, comment, table_name, occurrence_permission,
           sub_id, equipment_list_type_id, owner, priority
    FROM article_std_room_quantity WHERE room_id = from_template;
    INSERT INTO standard_room_classification (classification_type_id, standard_room_id, classification_entry_id)
    SELECT classification_type_id, new_id, classification_entry_id FROM standard_room_classification WHERE standard_room_id = from_template;
    RETURN new_id;
END $$ LANGUAGE plpgsql;

-- The sub-items of one item added to another (CopySubsService); subs the target has already, and
-- the target itself, are left out.
CREATE FUNCTION copy_subarticle(from_article integer, to_article integer) RETURNS boolean AS $$
BEGIN
    INSERT INTO article_sub_article (parent_id, sub_id, category_id, quantity, quantity_calculate)
    SELECT to_article, s.sub_id, s.category_id, s.quantity, s.quantity_calculate FROM article_sub_article s
    WHERE s.parent_id = from_article AND s.sub_id <> to_article
      AND NOT EXISTS (SELECT 1 FROM article_sub_article t WHERE t.parent_id = to_article AND t.sub_id = s.sub_id);
    RETURN true;
END $$ LANGUAGE plpgsql;

-- A copy of a product under another item, with its form data (ProductService.CopyProductToArticle).
-- Returns the new id.
CREATE FUNCTION copy_product_to_article(from_product integer, to_article integer) RETURNS integer AS $$
DECLARE new_id integer;
BEGIN
    INSERT INTO product (no, name, model, fabricate, article_id, supplier_id, manufacturer_id, comment, price, tender_id, currency,
                         product_permission, alternative_no, responsibility)
    SELECT no, name, model, fabricate, to_article, supplier_id, manufacturer_id, comment, price, tender_id, currency,
           product_permission, alternative_no, responsibility
    FROM product WHERE id = from_product
    RETURNING id INTO new_id;
    IF new_id IS NULL THEN
        RAISE EXCEPTION 'Product % does not exist', from_product;
    END IF;
    INSERT INTO product_data (product_id, source, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT new_id, source, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM product_data WHERE product_id = from_product;
    RETURN new_id;
END $$ LANGUAGE plpgsql;

-- The occurrences and template quantities of one item handed to another (TransferOccurrenceService:
-- "combine items"); both items stay.
CREATE FUNCTION combine_article(from_article integer, to_article integer) RETURNS boolean AS $$
BEGIN
    UPDATE occurrence SET article_id = to_article WHERE article_id = from_article;
    UPDATE article_std_room_quantity SET article_id = to_article WHERE article_id = from_article;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- The user's permission on a document (the best one among the entities it is linked to; a document
-- linked to nothing is writable) and how many of those entities the user may not see (permission
-- 4): the file mappers read both (ArticleFileMapper, OccurrenceFile, ProductFile, SystemFileMapper).
CREATE FUNCTION get_article_file_user_permission(file integer, OUT max_permission integer, OUT count_hidden integer) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(min(COALESCE(a.article_permission, 1)), 1)::integer, count(*) FILTER (WHERE a.article_permission >= 4)::integer
    FROM article_file_map m JOIN article a ON a.article_id = m.article_id WHERE m.fileid = file $$;

CREATE FUNCTION get_occurrence_file_user_permission(file integer, OUT max_permission integer, OUT count_hidden integer) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(min(COALESCE(o.occurrence_permission, 1)), 1)::integer, count(*) FILTER (WHERE o.occurrence_permission >= 4)::integer
    FROM occurrence_file_map m JOIN occurrence o ON o.occurrence_id = m.occurrence_id WHERE m.fileid = file $$;

CREATE FUNCTION get_product_file_user_permission(file integer, OUT max_permission integer, OUT count_hidden integer) LANGUAGE sql STABLE AS $$
    SELECT COALESCE(min(COALESCE(p.product_permission, 1)), 1)::integer, count(*) FILTER (WHERE p.product_permission >= 4)::integer
    FROM offered_article_file_map m JOIN product p ON p.id = m.offered_article_id WHERE m.fileid = file $$;

CREATE FUNCTION get_system_file_user_permission(file integer, OUT max_permission integer, OUT count_hidden integer) LANGUAGE sql STABLE AS $$
    SELECT 1, 0 $$;

-- A price in the base currency (ProductMapper): a currency's rate is whole units of the base
-- currency per unit; no currency, or one without a rate, is the base currency.
CREATE FUNCTION value_to_base_currency(value numeric, currency_name text) RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT value * COALESCE((SELECT rate FROM currency WHERE name = currency_name), 1) $$;

-- Tender groups (TenderGroupMapper, TenderGroup.ArticlesFilter): the closure of the parent links,
-- the full number (numbers from the root joined by ".") and the full number with the name.
CREATE VIEW article_tender_structure_tree_helper AS
WITH RECURSIVE t(parent_id, child_id) AS (
    SELECT parent, level_id FROM article_tender_structure WHERE parent IS NOT NULL
    UNION SELECT t.parent_id, c.level_id FROM t JOIN article_tender_structure c ON c.parent = t.child_id)
SELECT parent_id, child_id FROM t;

CREATE FUNCTION tendergroup_no(group_id integer) RETURNS text LANGUAGE sql STABLE AS $$
    WITH RECURSIVE up(id, parent, no, depth) AS (
        SELECT g.level_id, g.parent, g.no, 0 FROM article_tender_structure g WHERE g.level_id = group_id
        UNION ALL SELECT g.level_id, g.parent, g.no, up.depth + 1 FROM up JOIN article_tender_structure g ON g.level_id = up.parent)
    SELECT string_agg(no, '.' ORDER BY depth DESC) FROM up $$;

-- A tender group's depth in the purchase tree, 1 for a root (TenderGroupLevelItemFactory orders by it).
CREATE FUNCTION tender_structure_level_depth(group_id integer) RETURNS integer LANGUAGE sql STABLE AS $$
    WITH RECURSIVE up(id, parent) AS (
        SELECT g.level_id, g.parent FROM article_tender_structure g WHERE g.level_id = group_id
        UNION ALL SELECT g.level_id, g.parent FROM up JOIN article_tender_structure g ON g.level_id = up.parent)
    SELECT count(*)::integer FROM up $$;

CREATE FUNCTION tendergroup_name(group_id integer) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT tendergroup_no(group_id) || ' ' || COALESCE(name, '') FROM article_tender_structure WHERE level_id = group_id $$;

-- The rooms of a project in the room group (zone) of the given type and name (RoomFilters.FilterByGroup).
CREATE FUNCTION rooms_in_zone(type_name text, zone_name text, project text) RETURNS SETOF integer LANGUAGE sql STABLE AS $$
    SELECT r.id FROM room r
    JOIN room_function_structure l ON l.id = r.level
    JOIN zone_room_map m ON m.room = r.id
    JOIN zone z ON z.id = m.zone_id
    JOIN zone_type t ON t.id = z.zone_type_id
    WHERE t.name = type_name AND z.name = zone_name AND l.project_id::text = project AND NOT r.deleted $$;

-- Per room group of a type, in a project: its rooms and room templates, and the sums of their
-- programmed net area, programmed gross area (net times the level's gross/net factor) and
-- designed net area (RoomGroupService.GetRoomGroupAreas).
CREATE FUNCTION zone_type_sums_by_id(type_id integer, project text)
RETURNS TABLE (id integer, no_rooms integer, no_std_rooms integer, sum_programmed numeric, sum_programmed_gross numeric, sum_aqtual numeric)
LANGUAGE sql STABLE AS $$
    SELECT z.id,
           (SELECT count(*)::integer FROM zone_room_map m JOIN room r ON r.id = m.room JOIN room_function_structure l ON l.id = r.level
            WHERE m.zone_id = z.id AND NOT r.deleted AND l.project_id::text = project),
           (SELECT count(*)::integer FROM zone_std_room_map s WHERE s.zone_id = z.id),
           COALESCE((SELECT sum(r.programmed_sqm) FROM zone_room_map m JOIN room r ON r.id = m.room JOIN room_function_structure l ON l.id = r.level
            WHERE m.zone_id = z.id AND NOT r.deleted AND l.project_id::text = project), 0),
           COALESCE((SELECT sum(r.programmed_sqm * COALESCE(l.gross_net_factor, 1)) FROM zone_room_map m JOIN room r ON r.id = m.room
            JOIN room_function_structure l ON l.id = r.level WHERE m.zone_id = z.id AND NOT r.deleted AND l.project_id::text = project), 0),
           COALESCE((SELECT sum(r.actual_sqm) FROM zone_room_map m JOIN room r ON r.id = m.room JOIN room_function_structure l ON l.id = r.level
            WHERE m.zone_id = z.id AND NOT r.deleted AND l.project_id::text = project), 0)
    FROM zone z WHERE z.zone_type_id = type_id $$;

-- An occurrence of quantity n split into n occurrences of quantity one (SplitOccurrenceCommand
-- through ArticleOccurrenceService): the original keeps one and its existing quantity, each copy
-- has none existing.
CREATE FUNCTION split_article_occurrences_by_occurrence_id(split_occurrence integer) RETURNS boolean AS $$
DECLARE total integer; n integer;
BEGIN
    SELECT quantity INTO total FROM occurrence WHERE occurrence_id = split_occurrence;
    IF total IS NULL THEN
        RAISE EXCEPTION 'Occurrence % does not exist', split_occurrence;
    END IF;
    FOR n IN 2..total LOOP
        PERFORM copy_occurrence(split_occurrence, 1, 0);
    END LOOP;
    UPDATE occurrence SET quantity = LEAST(total, 1) WHERE occurrence_id = split_occurrence;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- Whether an occurrence is its own (1) or a copy (2; 3 when its source is gone) for the status
-- column (OccurrencePropertyMapper): a copy is one with an occurrence_copied_from row; read plainly,
-- a copy's source counts as present.
CREATE FUNCTION get_occurrence_change_status(occurrence integer) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM occurrence_copied_from WHERE occurrence_id = occurrence) THEN 2 ELSE 1 END $$;

CREATE FUNCTION zone_map_fill_names_and_ids() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF NEW.zone_type_id IS NULL THEN
        SELECT id INTO NEW.zone_type_id FROM zone_type WHERE name = NEW.zone_type;
    END IF;
    IF NEW.zone_id IS NULL THEN
        SELECT id INTO NEW.zone_id FROM zone WHERE name = NEW.zone AND zone_type_id = NEW.zone_type_id;
    END IF;
    SELECT name INTO NEW.zone_type FROM zone_type WHERE id = NEW.zone_type_id;
    SELECT name INTO NEW.zone FROM zone WHERE id = NEW.zone_id;
    RETURN NEW;
END $$;
CREATE TRIGGER zone_room_map_names_and_ids BEFORE INSERT OR UPDATE ON zone_room_map FOR EACH ROW EXECUTE PROCEDURE zone_map_fill_names_and_ids();
CREATE TRIGGER zone_std_room_map_names_and_ids BEFORE INSERT OR UPDATE ON zone_std_room_map FOR EACH ROW EXECUTE PROCEDURE zone_map_fill_names_and_ids();

-- The groups of each room (RoomFilters.FilterByRoomGroupType): its own, and its template's when its
-- data sheet comes from the template (rfp_type 2 or 3), as the room mapper's group columns join them.
CREATE VIEW zone_room_map_view AS
    SELECT m.room AS id, m.zone_type_id, m.zone_id, 'u'::text AS source FROM zone_room_map m
    UNION ALL
    SELECT r.id, m.zone_type_id, m.zone_id, 't' FROM zone_std_room_map m JOIN room r ON r.rfp_standard_room = m.room
    WHERE r.rfp_type IN (2, 3);

-- The responsibility a responsibility document belongs to (ResponsibilityFileFilters): the file row
-- holds it (ResponsibilityFileMapper), by code like every responsibility key.
CREATE VIEW article_responsibility_file_map AS SELECT fileid, responsibility FROM article_responsibility_file;

-- Per room level, its own areas and the sums over the rooms (not deleted) on it and on the levels
-- below it: count, programmed and designed net area, programmed gross area (each room's net times
-- its level's gross/net factor), and the designed gross area of the levels below (SummaryReports'
-- home view figures, RoomLevelPropertyMapper's area sum columns). A factor of 0 is "no factor" (RoomLevelService
-- counts 0 and 1 as none): gross = net. The VO room levels (003 RoomLevel.Load) read the planned areas as
-- programmed_gross_area/programmed_net_area (the gross_area/net_area RoomLevel.Save writes) and the rooms' sums
-- as sum_net_area/sum_gross_area; 060's RoomFunctionExcelExporter reads net_area.
-- A room level's designed gross area as the level lists sum it (012 RoomLevelPropertyMapper, "sum gross area"): a
-- level with sublevels takes the sum of theirs (its own value is editable only on a leaf: 021 RoomLevelAreaViewModel
-- .IsDesignedGrossAreaEnabled), a leaf its own.
CREATE FUNCTION compute_designed_gross_area(level_id integer) RETURNS numeric LANGUAGE plpgsql STABLE AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM room_function_structure WHERE parent = level_id) THEN
        RETURN (SELECT sum(compute_designed_gross_area(id)) FROM room_function_structure WHERE parent = level_id);
    END IF;
    RETURN (SELECT designed_gross_area FROM room_function_structure WHERE id = level_id);
END $$;

CREATE VIEW level_sqm_sum AS
SELECT s.*, s.sum_programmed AS sum_net_area, s.sum_room_programmed_gross_area AS sum_gross_area FROM (
SELECT l.id, l.project_id, l.no, l.name, l.parent, l.gross_area, l.designed_gross_area, l.net_area, l.gross_net_factor,
       l.gross_area AS programmed_gross_area, l.net_area AS programmed_net_area,
       (SELECT count(*)::integer FROM room r WHERE NOT r.deleted AND r.level IN (SELECT l.id UNION SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = l.id)) AS no_rooms,
       (SELECT COALESCE(sum(r.programmed_sqm), 0) FROM room r WHERE NOT r.deleted AND r.level IN (SELECT l.id UNION SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = l.id)) AS sum_programmed,
       (SELECT COALESCE(sum(r.actual_sqm), 0) FROM room r WHERE NOT r.deleted AND r.level IN (SELECT l.id UNION SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = l.id)) AS sum_aqtual,
       (SELECT COALESCE(sum(r.programmed_sqm * COALESCE(NULLIF(rl.gross_net_factor, 0), 1)), 0) FROM room r JOIN room_function_structure rl ON rl.id = r.level
        WHERE NOT r.deleted AND r.level IN (SELECT l.id UNION SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = l.id)) AS sum_room_programmed_gross_area,
       (SELECT COALESCE(sum(d.designed_gross_area), 0) FROM room_function_structure d JOIN room_function_structure_tree_helper t ON t.child_id = d.id WHERE t.parent_id = l.id) AS sum_designed_gross_area
FROM room_function_structure l) s;

-- The names the counting queries give the item table (SummaryReports' item count, ClassificationEntryMapper's
-- system count) and the sub-item rows (ArticlePropertyMapper's sub-item columns, the sub-item tree builders).
CREATE VIEW article_table AS SELECT * FROM article;
CREATE VIEW article_subs AS SELECT * FROM article_sub_article;

-- Midafen/TDB (003 TdbManager and the Tdb* classes, 021/014 TdbViewWindow and the Tdb list, maintenance and
-- relation windows, 005's Midafen settings pages, 060's Midafen dialogs, Excel and IFC writers, 034/050's IFC import
-- through TdbManager): technical systems under system classifications, their components (typed by a component
-- classification, optionally taking their data and documents from a standard component), contracts, relations,
-- maintenance routines, documents and document folders, and the data-sheet values of each kind (the tdb_flag/group/
-- group_element/field layouts and the tdb_ifc_import_* tables are above). Ids come from serial sequences (the code takes
-- nextval of tdb_system_id_seq, tdb_component_id_seq, tdb_standard_component_id_seq, tdb_system_classification_id_seq,
-- tdb_maintenance_id_seq and tdb_file_folder_folder_id_seq); the unique keys' names hold the names 044's
-- SqlErrorTypes look for.
CREATE TABLE tdb_contract (
    project_id text,
    no text,
    name text NOT NULL,
    PRIMARY KEY (project_id, no)
);

-- A user with rows here for a project may edit only those contracts' items (can_user_edit_in_tdb_contract).
CREATE TABLE tdb_contract_user_map (
    project_id text,
    contract_no text,
    username text
);

CREATE TABLE tdb_location (
    no text PRIMARY KEY,
    name text NOT NULL,
    description text
);

CREATE TABLE tdb_element_status (status text PRIMARY KEY);

CREATE TABLE tdb_relation_role (role text PRIMARY KEY);

-- View types name which group elements of the component data sheet a kind of component shows
-- (TdbTypeFilter): tdb_component_classification_view holds them per view type.
CREATE TABLE tdb_component_classification_view_type (type text PRIMARY KEY);

CREATE TABLE tdb_component_classification_view (
    type text,
    flag_no text,
    group_no text,
    group_element_no text
);

CREATE TABLE tdb_component_classification (
    classification text PRIMARY KEY,
    name text,
    examples text,
    synonyms text,
    view_type text
);

-- The user views a list can be limited to (TdbViewWindow's view combo, TdbUserViewCacheFilter).
CREATE TABLE tdb_user_view_type (type text PRIMARY KEY);

CREATE TABLE tdb_user_view (
    type text,
    flag_no text,
    group_no text,
    group_element_no text
);

CREATE TABLE tdb_system_classification (
    id serial PRIMARY KEY,
    parent integer,
    name text,
    description text,
    guid text,
    system_number text NOT NULL,
    view_type text
);

CREATE TABLE tdb_system_component_classification_suggestion (
    system_classification integer,
    component_classification text,
    component_name text NOT NULL,
    PRIMARY KEY (system_classification, component_classification)
);

CREATE TABLE tdb_system (
    id serial PRIMARY KEY,
    classification_id integer NOT NULL,
    project_id text NOT NULL,
    name text,
    description text,
    no text,
    system_number text,
    location text,
    location_description text,
    responsibility text,
    status text,
    contract_no text,
    room_id integer,
    ns3420_code text,
    ns3420_text text,
    ns3420_revision text,
    ns3420_sub_text text,
    ns3420_runno integer,
    supplier integer,
    manufacturer integer,
    guid text,
    CONSTRAINT tdb_system_system_number UNIQUE (project_id, system_number)
);

CREATE TABLE tdb_standard_component (
    id serial PRIMARY KEY,
    name text,
    description text,
    manufacturer integer,
    supplier integer,
    product_name text,
    alternative_no text,
    guid text
);

CREATE TABLE tdb_component (
    id serial PRIMARY KEY,
    no text,
    classification text,
    system integer NOT NULL,
    name text,
    description text,
    location_description text,
    quantity integer,
    quantity_unit text,
    is_unique boolean NOT NULL DEFAULT true,
    room_id integer,
    responsibility text,
    status text,
    contract_no text,
    manufacturer integer,
    supplier integer,
    product_name text,
    alternative_no text,
    project_id text NOT NULL,
    ns3420_code text,
    ns3420_text text,
    ns3420_revision text,
    ns3420_sub_text text,
    ns3420_runno integer,
    standard_component_id integer,
    component_number text,
    CONSTRAINT tdb_component_no UNIQUE (project_id, component_number)
);

-- The component classifications a standard component may be used for.
CREATE TABLE tdb_standard_component_classification (
    standard_component integer,
    classification text,
    PRIMARY KEY (standard_component, classification)
);

-- Relations (TdbConnection: related_<type>, relating_<type>, role).
CREATE TABLE tdb_component_relation (
    related_component integer,
    relating_component integer,
    role text,
    UNIQUE (related_component, relating_component, role)
);

CREATE TABLE tdb_system_relation (
    related_system integer,
    relating_system integer,
    role text,
    UNIQUE (related_system, relating_system, role)
);

CREATE TABLE tdb_component_system_relation (
    related_system integer,
    relating_component integer,
    role text
);

-- Data-sheet values, one row per field (DynamicFieldData writes them by flag/group/element/field and the item's id).
CREATE TABLE tdb_data_system (
    system_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE tdb_data_component (
    component_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

CREATE TABLE tdb_data_standard_component (
    standard_component_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

-- Change logs of components' and standard components' values (LogRecordManagerSimpleTdbComponent).
CREATE TABLE tdb_component_log (
    id serial PRIMARY KEY,
    component_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    source text,
    field text,
    action text,
    time timestamp DEFAULT now(),
    old_value text,
    new_value text,
    note text,
    change_list integer,
    username text DEFAULT current_user
);

CREATE TABLE tdb_standard_component_log (
    id serial PRIMARY KEY,
    standard_component_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    source text,
    field text,
    action text,
    time timestamp DEFAULT now(),
    old_value text,
    new_value text,
    note text,
    change_list integer,
    username text DEFAULT current_user
);

-- Documents (TdbFileRecord over 003 FileRecord), their links to items and the project's document folders.
CREATE TABLE tdb_file (
    fileid serial PRIMARY KEY,
    document_name text,
    document_type text,
    description text,
    size bigint,
    compressed_size bigint,
    revision bigint,
    uploaded timestamp DEFAULT now(),
    uploaded_by text DEFAULT current_user,
    updated timestamp,
    updated_by text,
    project_id text,
    contract_no text
);

CREATE TABLE tdb_system_file_map (
    fileid integer,
    system_id integer,
    PRIMARY KEY (fileid, system_id)
);

CREATE TABLE tdb_component_file_map (
    fileid integer,
    component_id integer,
    PRIMARY KEY (fileid, component_id)
);

CREATE TABLE tdb_standard_component_file_map (
    fileid integer,
    component_id integer,
    PRIMARY KEY (fileid, component_id)
);

CREATE TABLE tdb_file_folder (
    folder_id serial PRIMARY KEY,
    name text,
    parent_folder integer,
    project_id text,
    position integer,
    component_folder boolean
);

-- A folder holds one document of a name.
CREATE TABLE tdb_folder_file_map (
    fileid integer,
    document_name text,
    folder_id integer,
    CONSTRAINT tdb_folder_file_map_folder_id UNIQUE (folder_id, document_name)
);

-- Maintenance routines (021 TdbMaintenance; interval_type 'c' calendar, 'h' hours, 'a' action) and the systems and
-- components they are used for; the choices the maintenance window offers.
CREATE TABLE tdb_maintenance (
    id serial PRIMARY KEY,
    maintenance_routine text,
    maintenance_description text,
    cost integer,
    interval_type text,
    maintenance_interval integer,
    maintenance_interval_action text,
    maintenance_interval_hours integer,
    duration integer,
    responsible_staff text,
    internal_control_type text
);

CREATE TABLE tdb_maintenance_system (system_id integer, maintenance_id integer);
CREATE TABLE tdb_maintenance_component (component_id integer, maintenance_id integer);
CREATE TABLE tdb_maintenance_interval_option (value text PRIMARY KEY, label text);
CREATE TABLE tdb_maintenance_staff (value text PRIMARY KEY);
CREATE TABLE tdb_maintenance_control_option (value text PRIMARY KEY, is_default boolean);

-- The IFC instances a component was imported from or written to (034/050 import, TdbComponent, IfcTdbComponentWriter).
CREATE TABLE tdb_component_import_instances (component integer, instance_guid text);

-- A user's preferences per project (TdbManager's default contract, "midafen-default-contract-no").
CREATE TABLE user_preference (
    key text,
    project_id text,
    username text DEFAULT current_user,
    value text
);

-- Numbers: a system's number is its classification's number and its run number joined by "."; a component's number is
-- its system's number, "-", its classification and its run number (the reading of TFM numbering, whose exact format
-- the code does not show). A row saved without a run number gets the next free one (1, 2, ...) among the systems of
-- the classification in the project, or the components of the classification in the system. A changed classification
-- number renumbers its systems, a changed system number the system's components.
CREATE FUNCTION tdb_system_number() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF COALESCE(NEW.no, '') = '' THEN
        SELECT (COALESCE(max(no::integer), 0) + 1)::text INTO NEW.no FROM tdb_system
        WHERE classification_id = NEW.classification_id AND project_id = NEW.project_id AND no ~ '^[0-9]+$';
    END IF;
    NEW.system_number := (SELECT system_number FROM tdb_system_classification WHERE id = NEW.classification_id) || '.' || NEW.no;
    RETURN NEW;
END $$;
CREATE TRIGGER tdb_system_number BEFORE INSERT OR UPDATE ON tdb_system FOR EACH ROW EXECUTE PROCEDURE tdb_system_number();

CREATE FUNCTION tdb_component_number() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF COALESCE(NEW.no, '') = '' THEN
        SELECT (COALESCE(max(no::integer), 0) + 1)::text INTO NEW.no FROM tdb_component
        WHERE system = NEW.system AND classification IS NOT DISTINCT FROM NEW.classification AND no ~ '^[0-9]+$';
    END IF;
    NEW.component_number := (SELECT system_number FROM tdb_system WHERE id = NEW.system) || '-' || COALESCE(NEW.classification, '') || NEW.no;
    RETURN NEW;
END $$;
CREATE TRIGGER tdb_component_number BEFORE INSERT OR UPDATE ON tdb_component FOR EACH ROW EXECUTE PROCEDURE tdb_component_number();

CREATE FUNCTION tdb_system_renumber_components() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF NEW.system_number IS DISTINCT FROM OLD.system_number THEN
        UPDATE tdb_component SET no = no WHERE system = NEW.id;
    END IF;
    RETURN NULL;
END $$;
CREATE TRIGGER tdb_system_renumber_components AFTER UPDATE ON tdb_system FOR EACH ROW EXECUTE PROCEDURE tdb_system_renumber_components();

CREATE FUNCTION tdb_system_classification_renumber_systems() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF NEW.system_number IS DISTINCT FROM OLD.system_number THEN
        UPDATE tdb_system SET no = no WHERE classification_id = NEW.id;
    END IF;
    RETURN NULL;
END $$;
CREATE TRIGGER tdb_system_classification_renumber_systems AFTER UPDATE ON tdb_system_classification FOR EACH ROW EXECUTE PROCEDURE tdb_system_classification_renumber_systems();

-- Whether the user may edit an item of a contract: a user limited to some contracts of the project (rows in
-- tdb_contract_user_map) only those, any other user every item.
CREATE FUNCTION can_user_edit_in_tdb_contract(contract text, project text) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT NOT EXISTS (SELECT 1 FROM tdb_contract_user_map WHERE username = current_user AND project_id = project)
        OR EXISTS (SELECT 1 FROM tdb_contract_user_map WHERE username = current_user AND project_id = project AND contract_no = contract) $$;

-- The contracts a user is limited to, as the user list shows them ("project: no" joined by ", "; null when none).
CREATE FUNCTION get_tdb_contract_user_rights(user_name text) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT string_agg(project_id || ': ' || contract_no, ', ' ORDER BY project_id, contract_no)
    FROM tdb_contract_user_map WHERE username = user_name $$;

-- The rows the system and component lists load (TdbSystem.Load, TdbComponent.Load; the columns of TdbManager's list
-- queries), which tdb_systems and tdb_components return.
CREATE VIEW tdb_system_list AS
SELECT t.*, cl.system_number AS classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description,
       r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable,
       contr.no || ' - ' || contr.name AS contract_text, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no,
       sup.name AS supplier_name, sup.organization_no AS supplier_org_no,
       (SELECT count(*)::integer FROM tdb_system_file_map f WHERE f.system_id = t.id) AS document_count
FROM tdb_system t JOIN tdb_system_classification cl ON cl.id = t.classification_id
LEFT JOIN room r ON r.id = t.room_id
LEFT JOIN tdb_contract contr ON contr.no = t.contract_no AND contr.project_id = t.project_id
LEFT JOIN supplier sup ON sup.supplier_id = t.supplier
LEFT JOIN supplier m ON m.supplier_id = t.manufacturer;

CREATE VIEW tdb_component_list AS
SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no,
       m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no,
       r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable,
       contr.no || ' - ' || contr.name AS contract_text, std.name AS std_name, std_man.name AS std_manufacturer_name,
       std_man.organization_no AS std_manufacturer_org_no, std_sup.name AS std_supplier_name, std_sup.organization_no AS std_supplier_org_no,
       std.product_name AS std_product_name, std.alternative_no AS std_alternative_no,
       (SELECT count(*)::integer FROM tdb_component_file_map f WHERE f.component_id = c.id)
       + (SELECT count(*)::integer FROM tdb_standard_component_file_map f WHERE f.component_id = c.standard_component_id) AS document_count
FROM tdb_component c JOIN tdb_system sys ON sys.id = c.system
LEFT JOIN tdb_component_classification cl ON cl.classification = c.classification
LEFT JOIN room r ON r.id = c.room_id
LEFT JOIN supplier sup ON sup.supplier_id = c.supplier
LEFT JOIN supplier m ON m.supplier_id = c.manufacturer
LEFT JOIN tdb_contract contr ON contr.no = c.contract_no AND contr.project_id = c.project_id
LEFT JOIN tdb_standard_component std ON std.id = c.standard_component_id
LEFT JOIN supplier std_sup ON std_sup.supplier_id = std.supplier
LEFT JOIN supplier std_man ON std_man.supplier_id = std.manufacturer;

-- The systems (and the components of the systems) of a system classification in a project (TdbViewWindow
-- .FillListFromClassification): recursive takes the classifications below it too; a filter (an ILIKE pattern, as the
-- system tree's filter) limits the systems by number, empty or null means all.
CREATE FUNCTION tdb_system_classification_ids(classification integer, recursive boolean) RETURNS SETOF integer LANGUAGE sql STABLE AS $$
    WITH RECURSIVE t(id) AS (
        SELECT classification
        UNION SELECT c.id FROM t JOIN tdb_system_classification c ON c.parent = t.id WHERE recursive)
    SELECT id FROM t $$;

CREATE FUNCTION tdb_systems(classification integer, project text, filter text, recursive boolean) RETURNS SETOF tdb_system_list LANGUAGE sql STABLE AS $$
    SELECT * FROM tdb_system_list
    WHERE project_id = project AND classification_id IN (SELECT tdb_system_classification_ids(classification, recursive))
      AND (COALESCE(filter, '') = '' OR system_number ILIKE filter) $$;

CREATE FUNCTION tdb_components(system_classification integer, project text, filter text, recursive boolean) RETURNS SETOF tdb_component_list LANGUAGE sql STABLE AS $$
    SELECT * FROM tdb_component_list WHERE system IN (SELECT s.id FROM tdb_systems(system_classification, project, filter, recursive) s) $$;

-- A component's data sheet (TdbComponentFieldDataManager, the IFC writer, TdbStandardComponent's copy from a component):
-- its own values, and for a component of a standard component the standard's values of the fields it has none of
-- (tablename tells where a row is kept; has_std_data and std_* give the standard's value of a field).
CREATE FUNCTION tdb_component_data(component integer)
RETURNS TABLE (component_id integer, flag_no text, group_no text, group_element_no text, field_no text, text_data text, numeric_data numeric,
               logical_data boolean, html_data text, type text, tablename text, has_std_data boolean, std_text_data text,
               std_numeric_data numeric, std_logical_data boolean)
LANGUAGE sql STABLE AS $$
    SELECT d.component_id, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.text_data, d.numeric_data, d.logical_data, d.html_data,
           f.type, 'tdb_data_component'::text, s.standard_component_id IS NOT NULL, s.text_data, s.numeric_data, s.logical_data
    FROM tdb_data_component d
    JOIN tdb_component c ON c.id = d.component_id
    LEFT JOIN tdb_field f ON (f.flag_no, f.group_no, f.group_element_no, f.field_no) = (d.flag_no, d.group_no, d.group_element_no, d.field_no)
    LEFT JOIN tdb_data_standard_component s ON s.standard_component_id = c.standard_component_id
        AND (s.flag_no, s.group_no, s.group_element_no, s.field_no) = (d.flag_no, d.group_no, d.group_element_no, d.field_no)
    WHERE d.component_id = component
    UNION ALL
    SELECT c.id, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.text_data, s.numeric_data, s.logical_data, s.html_data,
           f.type, 'tdb_data_standard_component'::text, true, s.text_data, s.numeric_data, s.logical_data
    FROM tdb_component c
    JOIN tdb_data_standard_component s ON s.standard_component_id = c.standard_component_id
    LEFT JOIN tdb_field f ON (f.flag_no, f.group_no, f.group_element_no, f.field_no) = (s.flag_no, s.group_no, s.group_element_no, s.field_no)
    WHERE c.id = component AND NOT EXISTS (SELECT 1 FROM tdb_data_component d WHERE d.component_id = c.id
        AND (d.flag_no, d.group_no, d.group_element_no, d.field_no) = (s.flag_no, s.group_no, s.group_element_no, s.field_no)) $$;

-- Data-sheet copies: the whole sheet of one component, standard component or system replaces another's
-- (TdbComponent.Copy and CopySpesificationFrom, TdbStandardComponent/TdbSystem.CopySpesificationFrom); one field of a
-- component onto another (TdbListWindow's field copy), a field the source lacks removed from the target.
CREATE FUNCTION tdb_copy_component_spesification(from_component integer, to_component integer) RETURNS boolean AS $$
BEGIN
    DELETE FROM tdb_data_component WHERE component_id = to_component;
    INSERT INTO tdb_data_component (component_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT to_component, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM tdb_data_component WHERE component_id = from_component;
    RETURN true;
END $$ LANGUAGE plpgsql;

CREATE FUNCTION tdb_copy_component(from_component integer, to_component integer) RETURNS boolean AS $$
    SELECT tdb_copy_component_spesification(from_component, to_component) $$ LANGUAGE sql;

CREATE FUNCTION tdb_copy_standard_component_spesification(from_standard integer, to_standard integer) RETURNS boolean AS $$
BEGIN
    DELETE FROM tdb_data_standard_component WHERE standard_component_id = to_standard;
    INSERT INTO tdb_data_standard_component (standard_component_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT to_standard, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM tdb_data_standard_component WHERE standard_component_id = from_standard;
    RETURN true;
END $$ LANGUAGE plpgsql;

CREATE FUNCTION tdb_copy_system_spesification(from_system integer, to_system integer) RETURNS boolean AS $$
BEGIN
    DELETE FROM tdb_data_system WHERE system_id = to_system;
    INSERT INTO tdb_data_system (system_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT to_system, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM tdb_data_system WHERE system_id = from_system;
    RETURN true;
END $$ LANGUAGE plpgsql;

CREATE FUNCTION tdb_copy_component_spesification_field(from_component integer, to_component integer, flag text, grp text, element text, field text)
RETURNS boolean AS $$
BEGIN
    DELETE FROM tdb_data_component
    WHERE component_id = to_component AND flag_no = flag AND group_no = grp AND group_element_no = element AND field_no = field;
    INSERT INTO tdb_data_component (component_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT to_component, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM tdb_data_component
    WHERE component_id = from_component AND flag_no = flag AND group_no = grp AND group_element_no = element AND field_no = field;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- A component takes a standard component (its data and documents then come from the standard where it has none of
-- its own), or leaves it; keep_data keeps the standard's values the component had none of as its own.
CREATE FUNCTION tdb_make_standard(component integer, standard integer) RETURNS boolean AS $$
    UPDATE tdb_component SET standard_component_id = standard WHERE id = component;
    SELECT true $$ LANGUAGE sql;

CREATE FUNCTION tdb_make_unique(component integer, keep_data boolean) RETURNS boolean AS $$
BEGIN
    IF keep_data THEN
        INSERT INTO tdb_data_component (component_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
        SELECT component_id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
        FROM tdb_component_data(component) WHERE tablename = 'tdb_data_standard_component';
    END IF;
    UPDATE tdb_component SET standard_component_id = NULL WHERE id = component;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- What a maintenance routine is used for: the numbers of its systems and components, joined by ", ".
CREATE FUNCTION tdb_get_maintenance_used(maintenance integer) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT string_agg(n, ', ' ORDER BY n) FROM (
        SELECT s.system_number AS n FROM tdb_maintenance_system m JOIN tdb_system s ON s.id = m.system_id WHERE m.maintenance_id = maintenance
        UNION ALL
        SELECT c.component_number FROM tdb_maintenance_component m JOIN tdb_component c ON c.id = m.component_id WHERE m.maintenance_id = maintenance) u $$;

-- The documents of each item (and folder), with the map they are linked by (a component's own and its standard
-- component's), for the file functions below.
CREATE VIEW tdb_item_file AS
    SELECT 'system'::text AS item_type, m.system_id AS item_id, s.project_id, m.fileid, 'tdb_system_file_map'::text AS table_name
    FROM tdb_system_file_map m JOIN tdb_system s ON s.id = m.system_id
    UNION ALL
    SELECT 'component', m.component_id, c.project_id, m.fileid, 'tdb_component_file_map'
    FROM tdb_component_file_map m JOIN tdb_component c ON c.id = m.component_id
    UNION ALL
    SELECT 'component', c.id, c.project_id, m.fileid, 'tdb_standard_component_file_map'
    FROM tdb_standard_component_file_map m JOIN tdb_component c ON c.standard_component_id = m.component_id
    UNION ALL
    SELECT 'standard_component', m.component_id, NULL, m.fileid, 'tdb_standard_component_file_map'
    FROM tdb_standard_component_file_map m
    UNION ALL
    SELECT 'folder', m.folder_id, f.project_id, m.fileid, 'tdb_folder_file_map'
    FROM tdb_folder_file_map m JOIN tdb_file_folder f ON f.folder_id = m.folder_id;

-- Per component (system) of a project that has documents, how many (TdbGetContractsFactory, the classification
-- factories, MidafenExcelExporter); a folder (not null or 0) counts only the documents in it.
CREATE FUNCTION tdb_component_file_count(project text, folder integer) RETURNS TABLE (item_id integer, file_count integer) LANGUAGE sql STABLE AS $$
    SELECT i.item_id, count(*)::integer FROM tdb_item_file i
    WHERE i.item_type = 'component' AND i.project_id = project
      AND (COALESCE(folder, 0) = 0 OR EXISTS (SELECT 1 FROM tdb_folder_file_map f WHERE f.fileid = i.fileid AND f.folder_id = folder))
    GROUP BY i.item_id $$;

CREATE FUNCTION tdb_system_file_count(project text, folder integer) RETURNS TABLE (item_id integer, file_count integer) LANGUAGE sql STABLE AS $$
    SELECT i.item_id, count(*)::integer FROM tdb_item_file i
    WHERE i.item_type = 'system' AND i.project_id = project
      AND (COALESCE(folder, 0) = 0 OR EXISTS (SELECT 1 FROM tdb_folder_file_map f WHERE f.fileid = i.fileid AND f.folder_id = folder))
    GROUP BY i.item_id $$;

-- The document rows the file lists load (003 FileRecord.Load's columns, with the uploader's names, and the map a row
-- comes by): an item's documents (item type 'system', 'component', 'standard_component' or 'folder', as the
-- GetTdbFilesFor*Manager classes name their item; no type takes every kind), and a project's documents picked by kind ('systemFiles',
-- 'componentFiles', 'allFiles'), component classification, folder, contract of the item ('ISNULL' for none) and system
-- classification (the item's system's classification or its parent); empty, null or 0 limits nothing.
CREATE FUNCTION tdb_get_file_records_for_id(project text, item integer, kind text)
RETURNS TABLE (fileid integer, document_name text, document_type text, description text, size bigint, compressed_size bigint, revision bigint,
               uploaded timestamp, uploaded_by text, updated timestamp, updated_by text, first_name text, last_name text, table_name text)
LANGUAGE sql STABLE AS $$
    SELECT DISTINCT ON (f.fileid) f.fileid, f.document_name, f.document_type, f.description, f.size, f.compressed_size, f.revision,
           f.uploaded, f.uploaded_by, f.updated, f.updated_by, u.first_name, u.last_name, i.table_name
    FROM tdb_item_file i JOIN tdb_file f ON f.fileid = i.fileid LEFT JOIN users u ON u.username = f.uploaded_by
    WHERE i.item_id = item AND (COALESCE(kind, '') = '' OR i.item_type = kind)
      AND (i.project_id IS NULL OR i.project_id = project)
    ORDER BY f.fileid, i.table_name $$;

CREATE FUNCTION tdb_get_file_records_from_meta(project text, file_types text, component_classification text, folder integer,
                                               contract text, system_classification integer)
RETURNS TABLE (fileid integer, document_name text, document_type text, description text, size bigint, compressed_size bigint, revision bigint,
               uploaded timestamp, uploaded_by text, updated timestamp, updated_by text, first_name text, last_name text, table_name text)
LANGUAGE sql STABLE AS $$
    SELECT DISTINCT ON (f.fileid) f.fileid, f.document_name, f.document_type, f.description, f.size, f.compressed_size, f.revision,
           f.uploaded, f.uploaded_by, f.updated, f.updated_by, u.first_name, u.last_name, i.table_name
    FROM tdb_item_file i JOIN tdb_file f ON f.fileid = i.fileid LEFT JOIN users u ON u.username = f.uploaded_by
    LEFT JOIN tdb_component c ON i.item_type = 'component' AND c.id = i.item_id
    JOIN tdb_system s ON s.id = CASE WHEN i.item_type = 'system' THEN i.item_id ELSE c.system END
    JOIN tdb_system_classification sc ON sc.id = s.classification_id
    WHERE i.project_id = project
      AND (file_types = 'allFiles' OR (file_types = 'systemFiles' AND i.item_type = 'system') OR (file_types = 'componentFiles' AND i.item_type = 'component'))
      AND (COALESCE(component_classification, '') = '' OR c.classification = component_classification)
      AND (COALESCE(folder, 0) = 0 OR EXISTS (SELECT 1 FROM tdb_folder_file_map m WHERE m.fileid = f.fileid AND m.folder_id = folder))
      AND (COALESCE(contract, '') = ''
           OR (contract = 'ISNULL' AND COALESCE(CASE WHEN i.item_type = 'system' THEN s.contract_no ELSE c.contract_no END, '') = '')
           OR CASE WHEN i.item_type = 'system' THEN s.contract_no ELSE c.contract_no END = contract)
      AND (COALESCE(system_classification, 0) = 0 OR system_classification IN (sc.id, sc.parent))
    ORDER BY f.fileid, i.table_name $$;

-- The depth of the system classification tree, 1 for top-level classifications only (MidafenExcelExporter).
CREATE FUNCTION tdb_get_max_system_classification_depth() RETURNS integer LANGUAGE sql STABLE AS $$
    WITH RECURSIVE t(id, depth) AS (
        SELECT id, 1 FROM tdb_system_classification WHERE parent IS NULL
        UNION ALL SELECT c.id, t.depth + 1 FROM t JOIN tdb_system_classification c ON c.parent = t.id)
    SELECT COALESCE(max(depth), 1) FROM t $$;

-- What the Midafen reports read (009 MidafenSystemOrComponentMapper, its data mapper and MidafenDocumentInfoMapper):
-- one row per system classification used in a project, system and component, keyed by unique_id
-- ('classification_<id>_<project>', 'system_<id>', 'component_<id>'); their data-sheet values under the same key (a
-- component's as tdb_component_data gives them); and one row per document of a system or component with the item's
-- fields, the document's, and its folders' paths (tdb_file_folder_path: names from the top folder joined by '/', as
-- the IFC document writer reads them too; several folders joined by ', ').
CREATE VIEW tdb_export_view AS
SELECT 'classification_' || sc.id || '_' || p.project_id AS unique_id, NULL::text AS location, sc.system_number AS sys_class,
       NULL::text AS sys_number, NULL::text AS comp_class, NULL::text AS comp_number, NULL::text AS typeunique, sc.system_number AS number,
       sc.name AS item_name, sc.description, NULL::text AS location_description, NULL::integer AS quantity, NULL::text AS quantity_unit,
       NULL::integer AS room_id, NULL::text AS responsibility, NULL::text AS contract_no, NULL::text AS contract_name, NULL::text AS ns3420_code,
       NULL::text AS ns3420_text, NULL::text AS status, NULL::text AS standard_comp_name, p.project_id, NULL::text AS product_name,
       NULL::text AS alternative_no, NULL::text AS manufacturer_name, NULL::text AS supplier_name, NULL::text AS manufacturer_org_no,
       NULL::text AS supplier_org_no, NULL::integer AS system_id, sc.id AS classification_id, NULL::integer AS component_id,
       NULL::integer AS standard_component_id
FROM tdb_system_classification sc JOIN (SELECT DISTINCT classification_id, project_id FROM tdb_system) p ON p.classification_id = sc.id
UNION ALL
SELECT 'system_' || s.id, s.location, sc.system_number, s.no, NULL, NULL, NULL, s.system_number, s.name, s.description, s.location_description,
       NULL, NULL, s.room_id, s.responsibility, s.contract_no, contr.name, s.ns3420_code, s.ns3420_text, s.status, NULL, s.project_id, NULL, NULL,
       m.name, sup.name, m.organization_no, sup.organization_no, s.id, NULL, NULL, NULL
FROM tdb_system s JOIN tdb_system_classification sc ON sc.id = s.classification_id
LEFT JOIN tdb_contract contr ON contr.no = s.contract_no AND contr.project_id = s.project_id
LEFT JOIN supplier m ON m.supplier_id = s.manufacturer LEFT JOIN supplier sup ON sup.supplier_id = s.supplier
UNION ALL
SELECT 'component_' || c.id, s.location, sc.system_number, s.no, c.classification, c.no, CASE WHEN NOT c.is_unique THEN 'T' ELSE '' END,
       c.component_number, c.name, c.description, c.location_description, c.quantity, c.quantity_unit, c.room_id, c.responsibility, c.contract_no,
       contr.name, c.ns3420_code, c.ns3420_text, c.status, std.name, c.project_id, COALESCE(c.product_name, std.product_name),
       COALESCE(c.alternative_no, std.alternative_no), COALESCE(m.name, std_m.name), COALESCE(sup.name, std_sup.name),
       COALESCE(m.organization_no, std_m.organization_no), COALESCE(sup.organization_no, std_sup.organization_no), NULL, NULL, c.id, c.standard_component_id
FROM tdb_component c JOIN tdb_system s ON s.id = c.system JOIN tdb_system_classification sc ON sc.id = s.classification_id
LEFT JOIN tdb_contract contr ON contr.no = c.contract_no AND contr.project_id = c.project_id
LEFT JOIN tdb_standard_component std ON std.id = c.standard_component_id
LEFT JOIN supplier m ON m.supplier_id = c.manufacturer LEFT JOIN supplier sup ON sup.supplier_id = c.supplier
LEFT JOIN supplier std_m ON std_m.supplier_id = std.manufacturer LEFT JOIN supplier std_sup ON std_sup.supplier_id = std.supplier;

CREATE VIEW tdb_export_dyn_gui_view AS
SELECT 'system_' || system_id AS id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data FROM tdb_data_system
UNION ALL
SELECT 'component_' || c.id, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.text_data, d.numeric_data, d.logical_data, d.html_data
FROM tdb_component c, tdb_component_data(c.id) d;

CREATE FUNCTION tdb_file_folder_path(folder integer) RETURNS text LANGUAGE sql STABLE AS $$
    WITH RECURSIVE up(folder_id, parent_folder, name, depth) AS (
        SELECT folder_id, parent_folder, name, 0 FROM tdb_file_folder WHERE folder_id = folder
        UNION ALL SELECT f.folder_id, f.parent_folder, f.name, up.depth + 1 FROM up JOIN tdb_file_folder f ON f.folder_id = up.parent_folder)
    SELECT string_agg(name, '/' ORDER BY depth DESC) FROM up $$;

CREATE VIEW tdb_document_export_view AS
SELECT i.fileid, COALESCE(s.system_number, c.component_number) AS number, COALESCE(s.name, c.name) AS name,
       COALESCE(s.description, c.description) AS description, COALESCE(s.contract_no, c.contract_no) AS contract_no,
       COALESCE(s.responsibility, c.responsibility) AS responsibility, COALESCE(s.status, c.status) AS status, f.document_name, f.size,
       f.updated_by, f.updated, f.contract_no AS document_contract_no,
       (SELECT string_agg(tdb_file_folder_path(m.folder_id), ', ' ORDER BY m.folder_id) FROM tdb_folder_file_map m
        WHERE m.fileid = f.fileid) AS tdb_file_folder_path,
       (SELECT string_agg(tdb_file_folder_path(m.folder_id) || '/' || f.document_name, ', ' ORDER BY m.folder_id) FROM tdb_folder_file_map m
        WHERE m.fileid = f.fileid) AS file_path,
       i.project_id
FROM tdb_item_file i JOIN tdb_file f ON f.fileid = i.fileid
LEFT JOIN tdb_system s ON i.item_type = 'system' AND s.id = i.item_id
LEFT JOIN tdb_component c ON i.item_type = 'component' AND c.id = i.item_id
WHERE i.item_type IN ('system', 'component');

-- The advanced search's data-sheet fields (021 TdbSearchDynDataAttribute, swapped in by TdbManager's searches): each
-- component's (system's) value of one field in a project, a component's own or else its standard component's; both
-- give the item's id as component_id, the column the search joins on.
CREATE FUNCTION get_all_tdb_comp_data_in_project(flag text, grp text, element text, field text, project text)
RETURNS TABLE (component_id integer, text_data text, numeric_data numeric, logical_data boolean, html_data text) LANGUAGE sql STABLE AS $$
    SELECT c.id, d.text_data, d.numeric_data, d.logical_data, d.html_data
    FROM tdb_component c, tdb_component_data(c.id) d
    WHERE c.project_id = project AND d.flag_no = flag AND d.group_no = grp AND d.group_element_no = element AND d.field_no = field $$;

CREATE FUNCTION get_all_tdb_sys_data_in_project(flag text, grp text, element text, field text, project text)
RETURNS TABLE (component_id integer, text_data text, numeric_data numeric, logical_data boolean, html_data text) LANGUAGE sql STABLE AS $$
    SELECT s.id, d.text_data, d.numeric_data, d.logical_data, d.html_data
    FROM tdb_system s JOIN tdb_data_system d ON d.system_id = s.id
    WHERE s.project_id = project AND d.flag_no = flag AND d.group_no = grp AND d.group_element_no = element AND d.field_no = field $$;

-- The legacy Excel exports' flat data-sheet tables (060 DynamicDataExcelExporter.CreateDynDataTable and its
-- exporters, EquipmentExcelExporter, RoomEquipmentExcelExporter.CreateOccurrenceDynDataTable). create_flat_temp_table
-- makes the temp table the exporter names (in lower case, as its later statements name it unquoted) with the item's id,
-- id2 when ids is 2 (an offered article's id beside its item's, an offer's tender beside its supplier; ids is read as
-- the number of key columns, 1 when left out), from_table_name (the data table a row was filled from, which the Midafen
-- export joins on) and one column per non-GUI field of the layout table, named prefix || flag_no || group_no ||
-- group_element_no || field_no in lower case (the exporters select d.<prefix><FieldCache.No> unquoted) and typed by the
-- field's type: numeric for 'N', boolean for 'l', text for the others. The exporters' join clause (on the alias field)
-- narrows the fields and goes in as the SQL text it is; the prefix is kept as the table's comment for the fills.
CREATE FUNCTION create_flat_temp_table(table_name text, field_table text, prefix text, ids integer DEFAULT 1, join_clause text DEFAULT '')
RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE field_columns text;
BEGIN
    EXECUTE format('SELECT string_agg(format(''%%I %%s'', name, CASE type WHEN ''N'' THEN ''numeric'' WHEN ''l'' THEN ''boolean'' ELSE ''text'' END), '', '' ORDER BY name) '
        'FROM (SELECT DISTINCT ON (1) lower(concat(%L, field.flag_no, field.group_no, field.group_element_no, field.field_no)) AS name, field.type '
        'FROM %I field %s WHERE field.is_gui IS NOT TRUE) f', prefix, field_table, join_clause) INTO field_columns;
    EXECUTE format('CREATE TEMP TABLE %I (id integer, %sfrom_table_name text%s)', lower(table_name), CASE WHEN ids = 2 THEN 'id2 integer, ' END, ', ' || field_columns);
    EXECUTE format('COMMENT ON TABLE %I IS %L', lower(table_name), prefix);
    RETURN true;
END $$;

-- One row of a flat table: the item's id (and id2), the data table's name, and its value of each field the table has a
-- column for, from the rows data_query gives (a number's numeric_data, a yes/no's logical_data, any other type's
-- text_data: a rich text field's plain text, the text a cell holds).
CREATE FUNCTION fill_flat_temp_table_row(table_name text, item integer, item2 integer, from_table text, data_query text)
RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE
    flat regclass := lower(table_name)::regclass;
    names text;
    vals text;
BEGIN
    EXECUTE format('SELECT string_agg(quote_ident(attname), '', ''), string_agg(quote_nullable(value), '', '') FROM ('
        'SELECT DISTINCT ON (a.attname) a.attname, CASE a.atttypid WHEN ''numeric''::regtype THEN d.numeric_data::text '
        'WHEN ''boolean''::regtype THEN d.logical_data::text ELSE d.text_data END AS value FROM (%s) d '
        'JOIN pg_attribute a ON a.attrelid = %L::regclass AND a.attnum > 0 AND NOT a.attisdropped '
        'AND a.attname = lower(concat(%L, d.flag_no, d.group_no, d.group_element_no, d.field_no))) v',
        data_query, flat, obj_description(flat, 'pg_class')) INTO names, vals;
    EXECUTE format('INSERT INTO %s (id, from_table_name%s%s) VALUES (%L, %L%s%s)', flat, CASE WHEN item2 IS NOT NULL THEN ', id2' END,
        ', ' || names, item, from_table, ', ' || quote_literal(item2), ', ' || vals);
    RETURN true;
END $$;

-- The fills, one row per item from its own data rows, as the exporters call them (item, [kind,] table, flag). The flag
-- is false in every call but EquipmentExcelExporter's last one on offered articles (NULL, table, true); read plainly
-- as "all items", it is read there only: that call adds every offered article the table lacks.
CREATE FUNCTION fill_flat_article_temp_table(item integer, table_name text, all_items boolean) RETURNS boolean LANGUAGE sql AS $$
    SELECT fill_flat_temp_table_row(table_name, item, NULL, 'article_data', format('SELECT * FROM article_data WHERE article_id = %L', item)) $$;

CREATE FUNCTION fill_flat_existing_article_temp_table(item integer, table_name text, all_items boolean) RETURNS boolean LANGUAGE sql AS $$
    SELECT fill_flat_temp_table_row(table_name, item, NULL, 'existing_article_data',
                                    format('SELECT * FROM existing_article_data WHERE existing_article_id = %L', item)) $$;

CREATE FUNCTION fill_flat_occurrence_temp_table(item integer, table_name text, all_items boolean) RETURNS boolean LANGUAGE sql AS $$
    SELECT fill_flat_temp_table_row(table_name, item, NULL, 'occurrence_data', format('SELECT * FROM occurrence_data WHERE occurrence_id = %L', item)) $$;

-- An item's own row (id2 empty, its article_data) and one row per offered article of it (id2 its id, its
-- offered_article_data), which RoomEquipmentExcelExporter tells apart by id2.
CREATE FUNCTION fill_flat_offered_article_temp_table(item integer, table_name text, all_items boolean) RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE oa record;
BEGIN
    IF NOT all_items THEN
        PERFORM fill_flat_article_temp_table(item, table_name, false);
    END IF;
    FOR oa IN EXECUTE format('SELECT offered_article_id, article_id FROM offered_article WHERE (%L OR article_id = %L) '
                             'AND offered_article_id NOT IN (SELECT id2 FROM %s WHERE id2 IS NOT NULL) ORDER BY offered_article_id',
                             all_items, item, lower(table_name)::regclass) LOOP
        PERFORM fill_flat_temp_table_row(table_name, oa.article_id, oa.offered_article_id, 'offered_article_data',
                                         format('SELECT * FROM offered_article_data WHERE offered_article_id = %L', oa.offered_article_id));
    END LOOP;
    RETURN true;
END $$;

-- Rooms and room templates share one numbering, so the id tells which values a data sheet holds.
CREATE FUNCTION fill_flat_rfp_temp_table(item integer, table_name text, all_items boolean) RETURNS boolean LANGUAGE sql AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM standard_room WHERE id = item)
        THEN fill_flat_temp_table_row(table_name, item, NULL, 'rfp_data_std_room', format('SELECT * FROM rfp_std_values WHERE room = %L', item))
        ELSE fill_flat_temp_table_row(table_name, item, NULL, 'rfp_data_room', format('SELECT * FROM rfp_values WHERE id = %L', item)) END $$;

CREATE FUNCTION fill_flat_room_surface_treatment_temp_table(item integer, table_name text, all_items boolean) RETURNS boolean LANGUAGE sql AS $$
    SELECT fill_flat_temp_table_row(table_name, item, NULL, 'room_surface_treatment_data_room',
                                    format('SELECT * FROM room_surface_treatment_data_room WHERE room = %L', item)) $$;

CREATE FUNCTION fill_flat_function_program_function_structure_temp_table(item integer, table_name text, all_items boolean) RETURNS boolean LANGUAGE sql AS $$
    SELECT fill_flat_temp_table_row(table_name, item, NULL, 'function_program_data_function_structure',
                                    format('SELECT * FROM function_program_data_function_structure WHERE level_id = %L', item)) $$;

-- A tender's, agreement's or order's values by the kind the exporter names (an order's and a consignation order's
-- fields are both kept in order_data).
CREATE FUNCTION fill_flat_purchase_temp_table(item integer, kind text, table_name text, all_items boolean) RETURNS boolean LANGUAGE sql AS $$
    SELECT fill_flat_temp_table_row(table_name, item, NULL, d.data_table, format('SELECT * FROM %I WHERE %I = %L', d.data_table, d.key, item))
    FROM (VALUES ('tender', 'tender_data', 'tender_id'), ('agreement', 'agreement_data', 'agreement_id'),
                 ('order_and_consignation', 'order_data', 'order_id')) d (kind, data_table, key)
    WHERE d.kind = fill_flat_purchase_temp_table.kind $$;

-- An offer is keyed by its supplier (id) and tender (id2), as OfferExcelExporter's item table names them.
CREATE FUNCTION fill_flat_offer_temp_table(supplier integer, tender integer, table_name text, all_items boolean) RETURNS boolean LANGUAGE sql AS $$
    SELECT fill_flat_temp_table_row(table_name, supplier, tender, 'offer_data',
                                    format('SELECT * FROM offer_data WHERE supplier_id = %L AND tender_id = %L', supplier, tender)) $$;

-- A system's or component's values (a component's as tdb_component_data gives them), under the data table the item
-- table's relation_data names; a classification row (no item) has none.
CREATE FUNCTION fill_flat_midafen_temp_table(item integer, relation_data text, table_name text, all_items boolean) RETURNS boolean LANGUAGE sql AS $$
    SELECT CASE relation_data
        WHEN 'tdb_data_system' THEN fill_flat_temp_table_row(table_name, item, NULL, relation_data, format('SELECT * FROM tdb_data_system WHERE system_id = %L', item))
        WHEN 'tdb_data_component' THEN fill_flat_temp_table_row(table_name, item, NULL, relation_data, format('SELECT * FROM tdb_component_data(%L)', item))
        ELSE true END $$;

-- What these fills read besides the tables above: an offer's values (OfferFieldData: by tender and supplier) and a
-- room's surface treatment values (003 Room: by room). An existing item's own values are keyed by its id (as
-- ExistingArticle copies them) and the export is limited by the room's surface treatment type (beside rfp_type), both
-- columns of the tables above.
CREATE TABLE offer_data (
    tender_id integer,
    supplier_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);
CREATE TABLE room_surface_treatment_data_room (
    room integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

-- Procurement and consignation (003 Order, OfferedArticle, Tender, TenderArticle, Agreement, Offer, ConsignationManager,
-- the client's purchase windows): what their SQL reads besides the tables above.
-- An occurrence is what the purchase texts call a purchase occurrence (its tender, agreement and order quantities are
-- occurrence columns), a tender occurrence (its tender quantities) and an article_room_quantity row (the VO name of a
-- room's item row); occurrences made in an agreement or addition order take their ids from the same sequence and
-- have no occurrence row (their item is their offered article's). Taking an occurrence out of a tender (TenderOccurrence
-- and its accumulated row delete it from purchase_occurrence) clears its tender columns; a tender occurrence's owner
-- is the tender's (tender_owner), the planned owner until the tender sets one.
ALTER SEQUENCE occurrence_occurrence_id_seq RENAME TO purchase_occurrence_occurrence_id_seq;
CREATE VIEW purchase_occurrence AS SELECT o.*, o.tender_id AS article_tender_id FROM occurrence o;
CREATE RULE purchase_occurrence_delete AS ON DELETE TO purchase_occurrence DO INSTEAD
    UPDATE occurrence SET tender_id = NULL, tender_quantity = NULL, tender_quantity_option = NULL, tender_owner = NULL, tender_locked = NULL WHERE occurrence_id = OLD.occurrence_id;
CREATE VIEW tender_occurrence AS SELECT occurrence_id, tender_id, COALESCE(tender_owner, owner) AS owner, tender_quantity AS quantity,
    tender_quantity_option AS quantity_option FROM occurrence WHERE tender_id IS NOT NULL;
CREATE RULE tender_occurrence_update AS ON UPDATE TO tender_occurrence DO INSTEAD
    UPDATE occurrence SET tender_quantity = NEW.quantity, tender_quantity_option = NEW.quantity_option, tender_owner = NEW.owner WHERE occurrence_id = OLD.occurrence_id;
CREATE VIEW article_room_quantity AS SELECT * FROM occurrence;
CREATE VIEW purchase_made_occurrence AS
SELECT DISTINCT ON (x.occurrence_id) x.occurrence_id, t.project_id, x.room_id, oa.article_id, x.owner, x.tender_id
FROM (SELECT occurrence_id, tender_id, offered_article_id, room_id, owner FROM agreement_occurrence
      UNION ALL SELECT occurrence_id, tender_id, offered_article_id, room_id, owner FROM addition_order_occurrence) x
JOIN offered_article oa ON oa.offered_article_id = x.offered_article_id LEFT JOIN tender t ON t.tender_id = x.tender_id
WHERE NOT EXISTS (SELECT 1 FROM occurrence o WHERE o.occurrence_id = x.occurrence_id);

-- An offered article's price corrections, each in its own currency; its evaluation per criterion of the tender
-- article (weights between 0 and 1, the standard criteria in evaluation_matrix_criteria); its lifetime costs per
-- cost type and year.
CREATE TABLE price_correction (id serial PRIMARY KEY, offered_article_id integer, comment text, value numeric, currency text);
CREATE TABLE evaluation_matrix (offered_article integer, tender_id integer, article_id integer, criteria text, value numeric, comment text);
CREATE TABLE tender_article_evaluation_matrix_criteria (id serial PRIMARY KEY, tender_id integer, article_id integer, criteria text, weight numeric);
CREATE TABLE evaluation_matrix_criteria (criteria text PRIMARY KEY, weight numeric);
CREATE TABLE lifetimecost_category (name text PRIMARY KEY, no integer);
CREATE TABLE article_lifetime_cost (offered_article_id integer, type text, year integer, price numeric);

-- A tender's announcements, and the type it gives each priority.
CREATE TABLE tender_announcement (announcement_id serial PRIMARY KEY, tender_id integer, announcer text, reference text, announcement_date date);
CREATE TABLE tender_priority (tender_id integer, priority text, type text);

-- Who changed an order last (a row per write of the order; Order.Load reads the latest), the suppliers a tender was
-- sent to (and when), the suppliers of a tender group.
CREATE TABLE tender_order_log (tender_id integer, agreement_id integer, order_id integer, username text DEFAULT current_user, time timestamp DEFAULT now());
CREATE FUNCTION tender_order_log_write() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    INSERT INTO tender_order_log (tender_id, agreement_id, order_id) VALUES (NEW.tender_id, NEW.agreement_id, NEW.order_id);
    RETURN NEW;
END $$;
CREATE TRIGGER tender_order_log_write AFTER INSERT OR UPDATE ON tender_order FOR EACH ROW EXECUTE PROCEDURE tender_order_log_write();
CREATE TABLE tender_sendt_to (tender_id integer, supplier_id integer, sendt date);
CREATE TABLE supplier_tendergroup_map (supplier_id integer, tender_group_id integer, supplier_contact integer);

-- Documents of agreements, offers and orders, as the other documents are kept.
CREATE TABLE agreement_file (fileid serial PRIMARY KEY, document_name text, document_type text, description text, size bigint, compressed_size bigint, revision bigint, uploaded timestamp, uploaded_by text, updated timestamp, updated_by text);
CREATE TABLE offer_file (fileid serial PRIMARY KEY, document_name text, document_type text, description text, size bigint, compressed_size bigint, revision bigint, uploaded timestamp, uploaded_by text, updated timestamp, updated_by text);
CREATE TABLE order_file (fileid serial PRIMARY KEY, document_name text, document_type text, description text, size bigint, compressed_size bigint, revision bigint, uploaded timestamp, uploaded_by text, updated timestamp, updated_by text);
CREATE TABLE tender_file (fileid serial PRIMARY KEY, document_name text, document_type text, description text, size bigint, compressed_size bigint, revision bigint, uploaded timestamp, uploaded_by text, updated timestamp, updated_by text);
CREATE TABLE agreement_file_map (fileid integer, agreement_id integer);
CREATE TABLE offer_file_map (fileid integer, tender_id integer, supplier_id integer);
CREATE TABLE order_file_map (fileid integer, order_id integer);
CREATE TABLE tender_file_map (fileid integer, tender_id integer);

-- The user list's query (014 galteNix's users window) reads the tender groups a user is limited to beside the
-- contracts, in the same form (tendergroup_user_map; tender group numbers and names as tendergroup_name gives them).
CREATE FUNCTION get_tendergroup_user_rights(user_name text) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT string_agg(tendergroup_name(level_id), ', ' ORDER BY level_id)
    FROM tendergroup_user_map WHERE username = user_name $$;

-- The logged-in user, as the "last changed by" columns record it.
CREATE FUNCTION _current_user() RETURNS text LANGUAGE sql STABLE AS $$ SELECT current_user::text $$;

-- The sum of an offered article's price corrections in the base currency (CorrectedPrice = the price in the base
-- currency plus this: 1000 with a correction of -50 gives 950).
CREATE FUNCTION offered_article_price_correction(offered_article integer) RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT COALESCE(sum(value_to_base_currency(value, currency)), 0) FROM price_correction WHERE offered_article_id = offered_article $$;

-- An offered article's evaluation: value times weight added over its tender article's criteria (value 4 at weight
-- 0.25 gives 1).
CREATE FUNCTION evaluation_sum(offered_article integer) RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT COALESCE(sum(em.value * c.weight), 0) FROM offered_article oa
    JOIN tender_article_evaluation_matrix_criteria c ON c.tender_id = oa.tender_id AND c.article_id = oa.article_id
    JOIN evaluation_matrix em ON em.offered_article = oa.offered_article_id AND em.criteria = c.criteria
    WHERE oa.offered_article_id = evaluation_sum.offered_article $$;

-- An offered article's lifetime cost, which LifetimeCostPrice adds to the corrected price: its costs over all years
-- and types. The tree holds no discount or interest rate, so none is applied: each year's costs count as they stand.
CREATE FUNCTION present_value(offered_article integer) RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT COALESCE(sum(price), 0) FROM article_lifetime_cost WHERE offered_article_id = offered_article $$;

-- Empty lifetime cost rows for an offered article, one per cost type and year from 1 to years (the tender article's
-- lifetime when none is given, at least 1); rows it has already stay.
CREATE FUNCTION generate_lifetimecost(offered_article integer, years integer) RETURNS boolean AS $$
    INSERT INTO article_lifetime_cost (offered_article_id, type, year, price)
    SELECT offered_article, c.name, y, 0 FROM lifetimecost_category c,
        generate_series(1, GREATEST(COALESCE(years, (SELECT ta.lifetime FROM offered_article oa JOIN tender_article ta USING (article_id, tender_id)
                                                     WHERE oa.offered_article_id = offered_article), 1), 1)) y
    WHERE NOT EXISTS (SELECT 1 FROM article_lifetime_cost l WHERE l.offered_article_id = offered_article AND l.type = c.name AND l.year = y);
    SELECT true $$ LANGUAGE sql;

-- The occurrences a tender, a tender group (its items' groups and those below it), an agreement or an order (or
-- addition order) covers in a project, or those of a room ('room', with its template's rows, as article_occurence's, for
-- a list it takes from the template: type 2), of an item in rooms ('article-only-room') or of all
-- rooms ('all-only-room'), with their planned, tendered, agreed, ordered and received quantities: the order
-- quantities are those of the order asked for, or of all orders, the agreement quantities those of the agreement
-- asked for, or summed over all agreements (an occurrence agreed in several shows the lowest agreement and offered
-- article). The planned price is the tender article's. occurrence_id is given only for an occurrence in a tender (the
-- callers' "to tender"); sub_article_parent_id is the item of the occurrence's parent occurrence, and
-- original_article_id is NULL, as no table records an item swapped for another. 'room-with-moved' (Room's purchase
-- summary) takes the occurrences of a room as planned, agreed, ordered or addition ordered room, and gives those
-- rooms (was_planned_room is NULL, as no table records a former planned room); planned_quantity_net and _gross are the
-- planned net and gross quantity, NULL for an occurrence made in an agreement or addition order. The form with an item list (Room,
-- AbstractRoom) keeps the occurrences of that list. What RoomArticleOccurrence.Load reads besides: in_procurement is whether
-- a tender holds it, planned_comment its comment, planned_no_subarticle the count of its sub-item occurrences (a template
-- row's: of its item's sub-items), table_name where the row is kept as the VO names it ('article_sub_article' for a
-- sub-item's occurrence, 'article_room_quantity' for one with a quantity row, 'article_std_room_quantity' for a template
-- row), sub_parent_article_func_no its parent's item number; was_planned_quantity is NULL as was_planned_room is.
CREATE TYPE purchase_occurrence_row AS (id integer, occurrence_id integer, room_id integer, article_id integer, quantity_id integer, equipment_list_type_id integer,
               owner text, tender_id integer, agreement_id integer, offered_article_id integer, gross_quantity integer, existing_quantity integer,
               net_quantity integer, tender_quantity integer, tender_quantity_option integer, agreement_quantity integer,
               agreement_quantity_option integer, ordered_quantity integer, addition_order_quantity integer, received_quantity integer,
               order_count integer, consignation_count integer, individual_count integer, planned_gross_price numeric,
               planned_net_price numeric, planned_priority text, sub_article_parent_id integer, original_article_id integer,
               planned_room integer, was_planned_room integer, agreement_room integer, ordered_room integer, addition_order_room integer,
               planned_quantity_net integer, planned_quantity_gross integer, in_procurement boolean, planned_comment text,
               planned_no_subarticle integer, was_planned_quantity integer, table_name text, parent_occurrence_id integer,
               real_existing_quantity integer, sub_parent_article_func_no text);
CREATE FUNCTION purchase_occurrence(kind text, item integer, project text) RETURNS SETOF purchase_occurrence_row LANGUAGE sql STABLE AS $$
    SELECT o.occurrence_id, CASE WHEN o.tender_id IS NOT NULL THEN o.occurrence_id END, o.room_id, o.article_id, o.quantity_id, o.equipment_list_type_id, COALESCE(ao.owner, o.tender_owner, o.owner),
           o.tender_id, ao.agreement_id, COALESCE(ao.offered_article_id, ad.offered_article_id), o.quantity, o.existing_quantity,
           COALESCE(o.quantity, 0) - COALESCE(o.existing_quantity, 0), o.tender_quantity, o.tender_quantity_option, ao.quantity, ao.quantity_option,
           (SELECT sum(oo.quantity)::integer FROM order_occurrence oo WHERE oo.occurrence_id = o.occurrence_id AND (kind <> 'order' OR oo.order_id = item)),
           ad.quantity, ce.quantity,
           (SELECT count(*)::integer FROM order_occurrence oo WHERE oo.occurrence_id = o.occurrence_id),
           ce.count,
           (SELECT count(*)::integer FROM article_individual ai WHERE ai.occurrence_id = o.occurrence_id),
           o.quantity * ta.price, (COALESCE(o.quantity, 0) - COALESCE(o.existing_quantity, 0)) * ta.price, o.priority,
           (SELECT p.article_id FROM occurrence p WHERE p.occurrence_id = o.parent_occurrence_id), NULL::integer,
           o.room_id, NULL::integer, ao.room_id, (SELECT min(oo.room_id) FROM order_occurrence oo WHERE oo.occurrence_id = o.occurrence_id), ad.room_id,
           o.quantity - COALESCE(o.existing_quantity, 0), o.quantity, o.tender_id IS NOT NULL, o.comment,
           (SELECT count(*)::integer FROM occurrence s WHERE s.parent_occurrence_id = o.occurrence_id), NULL::integer,
           CASE WHEN o.parent_occurrence_id IS NOT NULL THEN 'article_sub_article' WHEN o.quantity_id IS NOT NULL THEN 'article_room_quantity' END,
           o.parent_occurrence_id, o.real_existing_quantity,
           (SELECT a.article_func_no FROM occurrence p JOIN article a ON a.article_id = p.article_id WHERE p.occurrence_id = o.parent_occurrence_id)
    FROM (SELECT occurrence_id, project_id, room_id, article_id, quantity_id, equipment_list_type_id, owner, tender_owner, tender_id, quantity,
                 existing_quantity, tender_quantity, tender_quantity_option, priority, parent_occurrence_id, comment, real_existing_quantity FROM occurrence
          UNION ALL SELECT occurrence_id, project_id, room_id, article_id, NULL, NULL, owner, NULL, tender_id, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL
          FROM purchase_made_occurrence) o
    LEFT JOIN LATERAL (SELECT min(a.agreement_id) AS agreement_id, min(a.offered_article_id) AS offered_article_id, min(a.owner) AS owner,
                              sum(a.quantity)::integer AS quantity, sum(a.quantity_option)::integer AS quantity_option, min(a.room_id) AS room_id
                       FROM agreement_occurrence a WHERE a.occurrence_id = o.occurrence_id AND (kind <> 'agreement' OR a.agreement_id = item)) ao ON true
    LEFT JOIN LATERAL (SELECT min(a.order_id) AS order_id, min(a.offered_article_id) AS offered_article_id, min(a.room_id) AS room_id,
                              sum(a.quantity)::integer AS quantity
                       FROM addition_order_occurrence a WHERE a.occurrence_id = o.occurrence_id AND (kind <> 'order' OR a.order_id = item)) ad ON true
    LEFT JOIN LATERAL (SELECT sum(c.quantity)::integer AS quantity, count(*)::integer AS count
                       FROM consignation_equipment c WHERE c.occurrence_id = o.occurrence_id) ce ON true
    LEFT JOIN tender_article ta ON ta.article_id = o.article_id AND ta.tender_id = o.tender_id
    WHERE o.project_id = project AND CASE kind
        WHEN 'tender' THEN o.tender_id = item
        WHEN 'tender-group' THEN (SELECT a.tender_id FROM article a WHERE a.article_id = o.article_id)
                                 IN (SELECT item UNION SELECT child_id FROM article_tender_structure_tree_helper WHERE parent_id = item)
        WHEN 'agreement' THEN ao.agreement_id = item
        WHEN 'order' THEN EXISTS (SELECT 1 FROM order_occurrence oo WHERE oo.occurrence_id = o.occurrence_id AND oo.order_id = item) OR ad.order_id = item
        WHEN 'room' THEN o.room_id = item
        WHEN 'room-with-moved' THEN item IN (o.room_id, ao.room_id, ad.room_id) OR EXISTS (SELECT 1 FROM order_occurrence oo WHERE oo.occurrence_id = o.occurrence_id AND oo.room_id = item)
        WHEN 'article-only-room' THEN o.article_id = item AND o.room_id IS NOT NULL
        WHEN 'all-only-room' THEN o.room_id IS NOT NULL
        ELSE false END
    UNION ALL
    SELECT NULL, NULL, e.room_id, s.article_id, s.quantity_id, s.equipment_list_type_id, s.owner, NULL, NULL, NULL, s.quantity, 0, s.quantity,
           NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 0, 0, NULL, NULL, s.priority, NULL, NULL, e.room_id, NULL, NULL, NULL, NULL, s.quantity,
           s.quantity, false, s.comment, (SELECT count(*)::integer FROM article_sub_article sub WHERE sub.parent_id = s.article_id), NULL,
           'article_std_room_quantity', NULL, 0, NULL
    FROM article_std_room_quantity s JOIN room_equipment_type e ON e.standard_room_id = s.room_id AND e.equipment_list_type_id = s.equipment_list_type_id
    WHERE kind = 'room' AND e.room_id = item AND e.type = 2 $$;
CREATE FUNCTION purchase_occurrence(kind text, item integer, list integer, project text) RETURNS SETOF purchase_occurrence_row LANGUAGE sql STABLE AS $$
    SELECT * FROM purchase_occurrence(kind, item, project) WHERE equipment_list_type_id = list $$;

-- The next number of an agreement in a tender, and of an order of an agreement: one more than the highest number
-- there (numbers that are not whole numbers are passed over), 1 for the first; and of an offer to a tender.
CREATE FUNCTION create_agreement_no(tender integer) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT (COALESCE(max(no::integer), 0) + 1)::text FROM agreement WHERE tender_id = tender AND no ~ '^[0-9]+$' $$;
CREATE FUNCTION create_order_no(agreement integer) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT (COALESCE(max(no::integer), 0) + 1)::text FROM tender_order WHERE agreement_id = agreement AND no ~ '^[0-9]+$' $$;
CREATE FUNCTION next_offer_no(tender integer) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT COALESCE(max(no), 0) + 1 FROM offer WHERE tender_id = tender $$;

-- The units (individuals) of an offered article's occurrences in an agreement, an order or an addition order: each
-- occurrence gets one per unit it lacks (numbered on from the highest number of the item's units); removing an
-- occurrence's individuals deletes those not yet received.
CREATE FUNCTION create_individuals(occurrences integer[], quantities integer[], tender integer) RETURNS boolean AS $$
    INSERT INTO article_individual (no, occurrence_id, tender_id)
    WITH item AS (SELECT occurrence_id, article_id FROM occurrence UNION ALL SELECT occurrence_id, article_id FROM purchase_made_occurrence)
    SELECT (COALESCE((SELECT max(ai.no::integer) FROM article_individual ai JOIN item x ON x.occurrence_id = ai.occurrence_id
                      WHERE x.article_id = o.article_id AND ai.no ~ '^[0-9]+$'), 0)
            + row_number() OVER (PARTITION BY o.article_id ORDER BY w.occurrence_id, n))::text, w.occurrence_id, tender
    FROM unnest(occurrences, quantities) AS w(occurrence_id, quantity)
    LEFT JOIN item o ON o.occurrence_id = w.occurrence_id,
    generate_series(1, w.quantity - (SELECT count(*) FROM article_individual ai WHERE ai.occurrence_id = w.occurrence_id)::integer) n;
    SELECT true $$ LANGUAGE sql;
CREATE FUNCTION create_agreement_individuals(offered_article integer, agreement integer, tender integer) RETURNS boolean LANGUAGE sql AS $$
    SELECT create_individuals(array_agg(occurrence_id), array_agg(COALESCE(quantity, 0) + COALESCE(quantity_option, 0)), tender) FROM agreement_occurrence
    WHERE offered_article_id = offered_article AND agreement_id = agreement AND tender_id = tender $$;
CREATE FUNCTION create_order_individuals(offered_article integer, ordr integer, agreement integer, tender integer) RETURNS boolean LANGUAGE sql AS $$
    SELECT create_individuals(array_agg(oo.occurrence_id), array_agg(COALESCE(oo.quantity, 0)), tender) FROM order_occurrence oo
    JOIN agreement_occurrence ao USING (occurrence_id)
    WHERE ao.offered_article_id = offered_article AND oo.order_id = ordr AND oo.agreement_id = agreement AND oo.tender_id = tender $$;
CREATE FUNCTION create_addition_order_individuals(offered_article integer, ordr integer, agreement integer, tender integer) RETURNS boolean LANGUAGE sql AS $$
    SELECT create_individuals(array_agg(occurrence_id), array_agg(COALESCE(quantity, 0)), tender) FROM addition_order_occurrence
    WHERE offered_article_id = offered_article AND order_id = ordr AND agreement_id = agreement AND tender_id = tender $$;
CREATE FUNCTION remove_individuals_for_occurrence(occurrence integer) RETURNS boolean AS $$
    DELETE FROM article_individual ai WHERE ai.occurrence_id = occurrence
        AND NOT EXISTS (SELECT 1 FROM consignation_equipment ce WHERE ce.individual_id = ai.individual_id);
    SELECT true $$ LANGUAGE sql;

-- An order's status of a type (Order.Save, one call per type): the order's value of that type is replaced.
CREATE FUNCTION update_order_status(status_type text, new_status text, tender integer, agreement integer, ordr integer) RETURNS boolean AS $$
    DELETE FROM consignation_order_status_value WHERE tender_id = tender AND agreement_id = agreement AND order_id = ordr AND type = status_type;
    INSERT INTO consignation_order_status_value (tender_id, agreement_id, order_id, type, status) VALUES (tender, agreement, ordr, status_type, new_status);
    SELECT true $$ LANGUAGE sql;

-- The form values of an offered article (its own; the product form passes its item and tender as well, and the
-- full form reads them as the limited one does) and the read-only form of a tender article (its item's values).
CREATE FUNCTION get_offered_article_data(offered_article integer) RETURNS SETOF offered_article_data LANGUAGE sql STABLE AS $$
    SELECT * FROM offered_article_data WHERE offered_article_id = offered_article $$;
CREATE FUNCTION get_offered_article_data2(offered_article integer) RETURNS SETOF offered_article_data LANGUAGE sql STABLE AS $$
    SELECT * FROM get_offered_article_data(offered_article) $$;
CREATE FUNCTION get_offered_article_data(offered_article integer, article integer, tender integer) RETURNS SETOF offered_article_data LANGUAGE sql STABLE AS $$
    SELECT d.* FROM offered_article_data d JOIN offered_article oa USING (offered_article_id)
    WHERE d.offered_article_id = offered_article AND oa.article_id = article AND oa.tender_id = tender $$;
CREATE FUNCTION get_tender_article_data(article integer, tender integer) RETURNS SETOF article_data LANGUAGE sql STABLE AS $$
    SELECT d.* FROM article_data d JOIN tender_article ta USING (article_id) WHERE d.article_id = article AND ta.tender_id = tender $$;

-- The evaluation criteria of one tender article copied onto another (their criteria replaced), and the standard
-- criteria copied onto a tender article (ChangeEvaluationMatrixDialog: copy from item, copy to, copy from standard).
CREATE FUNCTION copy_evaluation_matrix(from_article integer, from_tender integer, to_article integer, to_tender integer) RETURNS boolean AS $$
    DELETE FROM tender_article_evaluation_matrix_criteria WHERE article_id = to_article AND tender_id = to_tender;
    INSERT INTO tender_article_evaluation_matrix_criteria (tender_id, article_id, criteria, weight)
    SELECT to_tender, to_article, criteria, weight FROM tender_article_evaluation_matrix_criteria WHERE article_id = from_article AND tender_id = from_tender;
    SELECT true $$ LANGUAGE sql;
CREATE FUNCTION copy_standard_evaluation_matrix(to_article integer, to_tender integer) RETURNS boolean AS $$
    DELETE FROM tender_article_evaluation_matrix_criteria WHERE article_id = to_article AND tender_id = to_tender;
    INSERT INTO tender_article_evaluation_matrix_criteria (tender_id, article_id, criteria, weight)
    SELECT to_tender, to_article, criteria, weight FROM evaluation_matrix_criteria;
    SELECT true $$ LANGUAGE sql;

-- The main group (the root of its branch) a tender group lies in (TenderMainGroupStatisticsWindow groups by it).
CREATE FUNCTION tendergroup_id(group_id integer, group_type text, parent_id integer) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT COALESCE((SELECT t.parent_id FROM article_tender_structure_tree_helper t JOIN article_tender_structure g ON g.level_id = t.parent_id
                     WHERE t.child_id = group_id AND g.parent IS NULL), group_id) $$;

-- The next number of a tender in a tender group (as the agreement numbers above).
CREATE FUNCTION create_tender_no(tender_group integer) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT (COALESCE(max(tender_no::integer), 0) + 1)::text FROM tender WHERE tender_structure_id = tender_group AND tender_no ~ '^[0-9]+$' $$;

-- The tender's offered articles as one flat list (TenderOfferedArticlesOverviewWindow): the columns (name in the
-- database, heading, width, type C text / N whole number / other numeric), then one row per offered article; with
-- the option 'sum' the price is the price in the base currency times the tendered quantity.
CREATE FUNCTION get_flat_offered_articles_for_tender_columns(tender integer, options text)
RETURNS TABLE (db_name text, name text, col_width integer, data_type text) LANGUAGE sql STABLE AS $$
    VALUES ('article_id', 'LANG_ARTICLE_ID', 0, 'N'), ('article_func_no', 'LANG_ARTICLE_NO', 10, 'C'), ('supplier_name', 'LANG_SUPPLIER', 20, 'C'),
           ('article_no', 'LANG_SUPPLIER_ARTICLE_NO', 10, 'C'), ('article_name', 'LANG_NAME', 20, 'C'), ('price', 'LANG_PRICE', 10, 'P') $$;
CREATE FUNCTION get_flat_offered_articles_for_tender(tender integer, options text) RETURNS SETOF record LANGUAGE sql STABLE AS $$
    SELECT oa.article_id, a.article_func_no, s.name, oa.article_no, oa.article_name,
           value_to_base_currency(oa.price, oa.currency) * CASE WHEN options = 'sum' THEN
               (SELECT COALESCE(sum(o.tender_quantity), 0) FROM occurrence o
                WHERE o.tender_id = oa.tender_id AND o.article_id = oa.article_id) ELSE 1 END
    FROM offered_article oa JOIN article a USING (article_id) LEFT JOIN supplier s USING (supplier_id)
    WHERE oa.tender_id = tender ORDER BY a.article_func_no, s.name $$;

-- Room surface treatment (finishes: 003 Room and StandardRoom, the RoomSurfaceTreatment*FieldData(Manager)
-- classes, 021/014 RoomManager, DependentRoomSurfaceTreatmentListWindow, RoomSurfaceFlatWindow, the finishes Excel
-- importers, 060 RoomSurfaceTreatmentExcelExporter and DynamicTabWindowEditor) and the existing equipment data sheet
-- (ExistingArticleFieldDataManager). A room's finishes have a status in room.room_surface_treatment_type as
-- rfp_type has for the data sheet: 0 none, 1 its own, 2 taken from a room template (the template's values count, the
-- room keeps none), 3 derived from a template (the room's own values override the template's, which stand for the
-- rest), 4 copied from a template (the values became the room's own); room_surface_treatment_standard_room names the
-- template. The room table above holds these and the columns the VO room lists select beside them (r.* and the
-- column lists of Room.Load's callers).

-- A room template's finishes values (StdRoomSurfaceTreatmentFieldData: keyed by room, the template's id). A room's
-- or template's values go only with a row of it (SQLQuery's error texts: "room has finishes", "template deleted").
CREATE TABLE room_surface_treatment_data_std_room (
    room integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);
ALTER TABLE room_surface_treatment_data_room ADD FOREIGN KEY (room) REFERENCES room (id);
ALTER TABLE room_surface_treatment_data_std_room ADD FOREIGN KEY (room) REFERENCES standard_room (id);

-- The calculation functions the finishes layout editor offers (DynamicTabWindowEditor: name is the function's oid).
CREATE TABLE room_surface_treatment_calculate_function (name oid, label text);

-- Change logs of the values (last changed of a room and a template, the history window's dates and values): one row
-- per value written, changed or removed, with the value after the change (none after a removal), filled by triggers.
CREATE TABLE log_room_surface_treatment_data_room (
    room integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text,
    action text,
    time timestamp DEFAULT now(),
    username text DEFAULT current_user
);
CREATE TABLE log_room_surface_treatment_data_std_room (LIKE log_room_surface_treatment_data_room INCLUDING DEFAULTS);

CREATE FUNCTION log_room_surface_treatment_data() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE r record;
BEGIN
    IF TG_OP = 'DELETE' THEN
        r := OLD;
    ELSE
        r := NEW;
    END IF;
    EXECUTE format('INSERT INTO %I (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data, action)
                    VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10)', 'log_' || TG_TABLE_NAME)
        USING r.room, r.flag_no, r.group_no, r.group_element_no, r.field_no,
              CASE WHEN TG_OP <> 'DELETE' THEN r.text_data END, CASE WHEN TG_OP <> 'DELETE' THEN r.numeric_data END,
              CASE WHEN TG_OP <> 'DELETE' THEN r.logical_data END, CASE WHEN TG_OP <> 'DELETE' THEN r.html_data END, TG_OP;
    RETURN NULL;
END $$;
CREATE TRIGGER log_room_surface_treatment_data_room AFTER INSERT OR UPDATE OR DELETE ON room_surface_treatment_data_room
    FOR EACH ROW EXECUTE PROCEDURE log_room_surface_treatment_data();
CREATE TRIGGER log_room_surface_treatment_data_std_room AFTER INSERT OR UPDATE OR DELETE ON room_surface_treatment_data_std_room
    FOR EACH ROW EXECUTE PROCEDURE log_room_surface_treatment_data();

-- A room's log rows (Room.GetLastChangedRoomSurfaceTreatment, RoomBuilder's last-changed columns).
CREATE FUNCTION get_room_surface_treatment_room_log(room_id integer) RETURNS SETOF log_room_surface_treatment_data_room LANGUAGE sql STABLE AS $$
    SELECT * FROM log_room_surface_treatment_data_room WHERE room = room_id $$;

-- The finishes status as text (the room lists' room_surface_treatment_type_text, Room.RoomSurfaceTreatmentTypeText):
-- the short status (RoomBuilder's) followed, for a status tied to a template, by that template's number and name.
CREATE FUNCTION room_surface_treatment_type(room_id integer) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT CASE r.room_surface_treatment_type WHEN 1 THEN 'Unique' WHEN 2 THEN 'From template' WHEN 3 THEN 'Derived from template'
                                              WHEN 4 THEN 'Unique' ELSE 'Not created' END
           || CASE WHEN r.room_surface_treatment_type IN (2, 3) AND s.id IS NOT NULL THEN ' ' || concat_ws(' - ', s.room_func_no, s.name) ELSE '' END
    FROM room r LEFT JOIN standard_room s ON s.id = r.room_surface_treatment_standard_room
    WHERE r.id = room_id $$;

-- The values of a room's or template's finishes (RoomSurfaceTreatmentFieldDataManager, StdRoomSurfaceTreatmentField-
-- DataManager, RoomBuilder's per-tab columns; room and template ids come from one sequence): its own values, and for a
-- room taking or deriving them from a template (2, 3) the template's values of the fields it has none of. tablename
-- tells where a row is kept; has_std_data and std_* give the template's value of a field a derived room overrides.
CREATE FUNCTION get_room_surface_treatment(item integer)
RETURNS TABLE (room integer, flag_no text, group_no text, group_element_no text, field_no text, text_data text, numeric_data numeric,
               logical_data boolean, html_data text, tablename text, has_std_data boolean, std_text_data text,
               std_numeric_data numeric, std_logical_data boolean, std_html_data text)
LANGUAGE sql STABLE AS $$
    WITH template AS (SELECT room_surface_treatment_standard_room AS id FROM room WHERE id = item AND room_surface_treatment_type IN (2, 3))
    SELECT d.room, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.text_data, d.numeric_data, d.logical_data, d.html_data,
           'room_surface_treatment_data_room'::text, s.room IS NOT NULL, s.text_data, s.numeric_data, s.logical_data, s.html_data
    FROM room_surface_treatment_data_room d
    LEFT JOIN room_surface_treatment_data_std_room s ON s.room = (SELECT id FROM template)
        AND (s.flag_no, s.group_no, s.group_element_no, s.field_no) = (d.flag_no, d.group_no, d.group_element_no, d.field_no)
    WHERE d.room = item
    UNION ALL
    SELECT item, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.text_data, s.numeric_data, s.logical_data, s.html_data,
           'room_surface_treatment_data_std_room'::text, s.room <> item, s.text_data, s.numeric_data, s.logical_data, s.html_data
    FROM room_surface_treatment_data_std_room s
    WHERE (s.room = item OR s.room = (SELECT id FROM template))
      AND NOT EXISTS (SELECT 1 FROM room_surface_treatment_data_room d WHERE d.room = item
                      AND (d.flag_no, d.group_no, d.group_element_no, d.field_no) = (s.flag_no, s.group_no, s.group_element_no, s.field_no)) $$;

-- A room's own values as they stood at the end of a day ('YYYYMMDD', as RoomSurfaceFlatWindow hands the chosen date to
-- RoomSurfaceTreatmentHistoryFieldDataManager): per field the last log row up to then, unless it was a removal. The
-- log keeps the room's own values only, so values a room took from a template are not in its history.
CREATE FUNCTION get_room_surface_treatment(item integer, day text)
RETURNS TABLE (room integer, flag_no text, group_no text, group_element_no text, field_no text, text_data text, numeric_data numeric,
               logical_data boolean, html_data text, tablename text, has_std_data boolean)
LANGUAGE sql STABLE AS $$
    SELECT l.room, l.flag_no, l.group_no, l.group_element_no, l.field_no, l.text_data, l.numeric_data, l.logical_data, l.html_data,
           'room_surface_treatment_data_room'::text, false
    FROM (SELECT DISTINCT ON (flag_no, group_no, group_element_no, field_no) *
          FROM log_room_surface_treatment_data_room
          WHERE room = item AND time < to_date(day, 'YYYYMMDD') + 1
          ORDER BY flag_no, group_no, group_element_no, field_no, time DESC) l
    WHERE l.action <> 'DELETE' $$;

-- Creating, taking and removing a room's finishes (Room.CreateUnique/Standard/Derived/CopiedRoomSurfaceTreatment,
-- DeleteRoomSurfaceTreatment), as the data sheet's create_*_rfp do; a create stamps the time and user.
CREATE FUNCTION create_unique_room_surface_treatment(room_id integer) RETURNS boolean AS $$
    UPDATE room SET room_surface_treatment_type = 1, room_surface_treatment_standard_room = NULL,
                    room_surface_treatment_created = now(), room_surface_treatment_created_by = current_user WHERE id = room_id;
    SELECT true;
$$ LANGUAGE sql;

CREATE FUNCTION create_inherited_room_surface_treatment(to_room integer, std_room integer) RETURNS boolean AS $$
    DELETE FROM room_surface_treatment_data_room WHERE room = to_room;
    UPDATE room SET room_surface_treatment_type = 2, room_surface_treatment_standard_room = std_room,
                    room_surface_treatment_created = now(), room_surface_treatment_created_by = current_user WHERE id = to_room;
    SELECT true;
$$ LANGUAGE sql;

CREATE FUNCTION create_dependent_room_surface_treatment(to_room integer, std_room integer) RETURNS boolean AS $$
    DELETE FROM room_surface_treatment_data_room WHERE room = to_room;
    UPDATE room SET room_surface_treatment_type = 3, room_surface_treatment_standard_room = std_room,
                    room_surface_treatment_created = now(), room_surface_treatment_created_by = current_user WHERE id = to_room;
    SELECT true;
$$ LANGUAGE sql;

CREATE FUNCTION create_copied_room_surface_treatment(to_room integer, std_room integer) RETURNS boolean AS $$
    DELETE FROM room_surface_treatment_data_room WHERE room = to_room;
    INSERT INTO room_surface_treatment_data_room (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
    SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
    FROM room_surface_treatment_data_std_room WHERE room = std_room;
    UPDATE room SET room_surface_treatment_type = 4, room_surface_treatment_standard_room = std_room,
                    room_surface_treatment_created = now(), room_surface_treatment_created_by = current_user WHERE id = to_room;
    SELECT true;
$$ LANGUAGE sql;

CREATE FUNCTION delete_room_surface_treatment(room_id integer) RETURNS boolean AS $$
    DELETE FROM room_surface_treatment_data_room WHERE room = room_id;
    UPDATE room SET room_surface_treatment_type = 0, room_surface_treatment_standard_room = NULL,
                    room_surface_treatment_created = NULL, room_surface_treatment_created_by = NULL WHERE id = room_id;
    SELECT true;
$$ LANGUAGE sql;

-- The finishes of a room or template copied onto another (AbstractRoom.CopyRoomSurfaceTreatmentFrom/To), as copy_rfp
-- copies the data sheet: the target's values are replaced by the source's as get_room_surface_treatment gives them,
-- and a room target's finishes become its own.
CREATE FUNCTION copy_room_surface_treatment(from_room integer, to_room integer) RETURNS boolean AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM standard_room WHERE id = to_room) THEN
        DELETE FROM room_surface_treatment_data_std_room WHERE room = to_room;
        INSERT INTO room_surface_treatment_data_std_room (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
        SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
        FROM get_room_surface_treatment(from_room);
    ELSE
        DELETE FROM room_surface_treatment_data_room WHERE room = to_room;
        INSERT INTO room_surface_treatment_data_room (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data)
        SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data
        FROM get_room_surface_treatment(from_room);
        UPDATE room SET room_surface_treatment_type = 1, room_surface_treatment_standard_room = NULL,
                        room_surface_treatment_created = coalesce(room_surface_treatment_created, now()),
                        room_surface_treatment_created_by = coalesce(room_surface_treatment_created_by, current_user) WHERE id = to_room;
    END IF;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- An existing item's data sheet (ExistingArticleFieldDataManager, joined to article_field by the field's key): its
-- own values (existing_article_data, where it differs from the item it is planned as), and the planned item's values
-- (article_data of article_existing_equipment.article_id) of the fields it has none of; has_std_data and std_* give the
-- planned item's value of a field, as ExistingArticle's "different specification" text compares them.
CREATE FUNCTION get_existing_article_data(item integer)
RETURNS TABLE (existing_article_id integer, flag_no text, group_no text, group_element_no text, field_no text, text_data text,
               numeric_data numeric, logical_data boolean, html_data text, tablename text, has_std_data boolean, std_text_data text,
               std_numeric_data numeric, std_logical_data boolean, std_html_data text)
LANGUAGE sql STABLE AS $$
    SELECT d.existing_article_id, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.text_data, d.numeric_data, d.logical_data,
           d.html_data, 'existing_article_data'::text, a.article_id IS NOT NULL, a.text_data, a.numeric_data, a.logical_data, a.html_data
    FROM existing_article_data d
    JOIN article_existing_equipment e ON e.id = d.existing_article_id
    LEFT JOIN article_data a ON a.article_id = e.article_id
        AND (a.flag_no, a.group_no, a.group_element_no, a.field_no) = (d.flag_no, d.group_no, d.group_element_no, d.field_no)
    WHERE d.existing_article_id = item
    UNION ALL
    SELECT e.id, a.flag_no, a.group_no, a.group_element_no, a.field_no, a.text_data, a.numeric_data, a.logical_data, a.html_data,
           'article_data'::text, true, a.text_data, a.numeric_data, a.logical_data, a.html_data
    FROM article_existing_equipment e
    JOIN article_data a ON a.article_id = e.article_id
    WHERE e.id = item AND NOT EXISTS (SELECT 1 FROM existing_article_data d WHERE d.existing_article_id = e.id
        AND (d.flag_no, d.group_no, d.group_element_no, d.field_no) = (a.flag_no, a.group_no, a.group_element_no, a.field_no)) $$;

-- Items, procurement, existing equipment, reports and IFC columns the VO classes read
-- Lists the windows pick from: the statuses of an offered article (003 ArticleManager), a tender's announcers
-- (TenderAnnouncement) and, per project, the names of the existing equipment's location levels in the order of no
-- (ExistingArticleManager.Levels: the headings of current_level_1, 2, 3).
CREATE TABLE offered_article_status (number integer, status text PRIMARY KEY);
CREATE TABLE tender_announcers (name text PRIMARY KEY);
CREATE TABLE article_existing_equipment_level (project_id text, no integer, name text, PRIMARY KEY (project_id, no));

-- A tender group's form values (TenderGroupFieldDataManager), as a tender's are kept.
CREATE TABLE tender_group_data (
    tender_group_id integer,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);

-- Documents and pictures of tender groups and existing items (TenderGroupFile, ExistingArticleFile,
-- ExistingArticlePicture), as the other documents and pictures are kept.
CREATE TABLE tendergroup_file (fileid serial PRIMARY KEY, document_name text, document_type text, description text, size bigint, compressed_size bigint, revision bigint, uploaded timestamp, uploaded_by text, updated timestamp, updated_by text);
CREATE TABLE tendergroup_file_map (fileid integer, tendergroup_id integer);
CREATE TABLE existing_article_file (fileid serial PRIMARY KEY, document_name text, document_type text, description text, size bigint, compressed_size bigint, revision bigint, uploaded timestamp, uploaded_by text, updated timestamp, updated_by text);
CREATE TABLE existing_article_file_map (fileid integer, equipment_id integer);
CREATE TABLE existing_article_image (
    existing_article_id integer,
    id serial PRIMARY KEY,
    time timestamp,
    username text,
    note text,
    position integer,
    image bytea
);

-- Who changed an existing item last (ExistingArticle reads the latest row): a row per write of the item.
CREATE TABLE log_existing_article (existing_article integer, username text DEFAULT current_user, time timestamp DEFAULT now());
CREATE FUNCTION log_existing_article_write() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    INSERT INTO log_existing_article (existing_article) VALUES (NEW.id);
    RETURN NEW;
END $$;
CREATE TRIGGER log_existing_article_write AFTER INSERT OR UPDATE ON article_existing_equipment FOR EACH ROW EXECUTE PROCEDURE log_existing_article_write();

-- Saved searches and reports (SavedReport, SearchViewWindowResult; listed by type, a user's own and the shared ones
-- with no user) and the Excel exports' configurations (ExportConfiguration; the database stamps creation).
CREATE TABLE report_saved (
    id serial PRIMARY KEY,
    report_id text,
    name text,
    description text,
    type text,
    username text,
    query_text text,
    query text,
    left_from_part text,
    from_part text,
    where_part text
);

CREATE TABLE excel_export_configuration (
    id serial PRIMARY KEY,
    type text,
    name text,
    description text,
    shared boolean,
    filter text,
    columns text[],
    template_file bytea,
    template_file_name text,
    sheet_no integer,
    data_start_cell text,
    skip_writing_column_headers boolean,
    created_at timestamp DEFAULT now(),
    created_by text DEFAULT current_user
);

-- An agreement's offered articles (an offered article is in an agreement when occurrences were agreed on it), with
-- the agreement's number and name and the supplier's and manufacturer's names (ArticleManager opens it; the Excel export
-- joins it by offered article and agreement). The offered articles as the room lists show them whatever the user's
-- tender rights: the callers read only the columns below, so the plainest reading leaves out price and evaluation.
CREATE VIEW agreement_article AS
SELECT DISTINCT ao.agreement_id, ag.no AS agreement_no, ag.name AS agreement_name, oa.*, s.name AS supplier_name, m.name AS manufacturer_name
FROM agreement_occurrence ao JOIN agreement ag ON ag.agreement_id = ao.agreement_id
JOIN offered_article oa ON oa.offered_article_id = ao.offered_article_id
LEFT JOIN supplier s ON s.supplier_id = oa.supplier_id LEFT JOIN supplier m ON m.supplier_id = oa.manufacturer_id;
CREATE VIEW offered_article_limited AS
SELECT offered_article_id, tender_id, supplier_id, manufacturer_id, article_id, article_no, article_name, article_model, fabricate, comment,
       alternative_to, alternative_no, oa_status, part_of FROM offered_article;

-- The units IFCWriter hands the model: data_type is the ORM's table (044's schema, made before this one), the IFC
-- unit of each type beside it (IfcUnitEnum, SI unit name and prefix, or the derived unit) and its IFC value type (the
-- measure's name, which the DynGui editor's data type list shows before the symbol).
ALTER TABLE IF EXISTS data_type ADD COLUMN ifc_unit_enum text, ADD COLUMN ifc_si_unit_name text, ADD COLUMN ifc_si_prefix text, ADD COLUMN derived_unit text,
    ADD COLUMN ifc_value_type text;

-- The texts of several items in one (IfcReader's items sharing a BIM id, the consignation statuses of an occurrence
-- in the room export, the finishes columns): an aggregate that joins them, in the plainest form without separator.
CREATE AGGREGATE concat(text) (SFUNC = textcat, STYPE = text);

-- A tender takes in the occurrences chosen for it (TenderOccurrenceForPurchaseAccumulated.SaveForPurchase, one call per
-- room: the occurrence's quantity row, room, item, the quantity and option to tender, the tender and its owner): the
-- first occurrence of that quantity row, room and item no tender holds gets the tender and its tender columns, and the
-- item becomes one of the tender's items (tender_article, with the item's name and price) if it isn't yet.
CREATE FUNCTION move_to_tender(qty_id integer, room integer, article integer, amount integer, amount_option integer, tender integer, new_owner text)
RETURNS boolean AS $$
    UPDATE occurrence SET tender_id = tender, tender_quantity = amount, tender_quantity_option = amount_option, tender_owner = new_owner
    WHERE occurrence_id = (SELECT min(o.occurrence_id) FROM occurrence o
                           WHERE o.quantity_id = qty_id AND o.room_id = room AND o.article_id = article AND o.tender_id IS NULL);
    INSERT INTO tender_article (article_id, tender_id, name, price) SELECT a.article_id, tender, a.name, a.price FROM article a
    WHERE a.article_id = article ON CONFLICT DO NOTHING;
    SELECT true $$ LANGUAGE sql;

-- The items of a tender group and of the groups below it (TenderGroup.Occurrences reads them as records of one int4
-- column).
CREATE FUNCTION articles_below_tender_group(group_id integer) RETURNS SETOF record LANGUAGE sql STABLE AS $$
    SELECT article_id FROM article WHERE tender_id = group_id
        OR tender_id IN (SELECT child_id FROM article_tender_structure_tree_helper WHERE parent_id = group_id) $$;

-- What a tender may take in (Tender.OccurrencesToPurchase): the occurrences of the items of its tender group and the
-- groups below it, in its project, that no tender holds yet, each with its net quantity and no option.
CREATE FUNCTION get_occurrences_to_purchase(tender_id integer)
RETURNS TABLE (occurrence_id integer, quantity_id integer, article_id integer, room_id integer, owner text, quantity integer, quantity_option integer) LANGUAGE sql STABLE AS $$
    SELECT o.occurrence_id, o.quantity_id, o.article_id, o.room_id, o.owner, COALESCE(o.quantity, 0) - COALESCE(o.existing_quantity, 0), 0
    FROM tender t, articles_below_tender_group(t.tender_structure_id) AS g(article_id integer) JOIN occurrence o ON o.article_id = g.article_id
    WHERE t.tender_id = get_occurrences_to_purchase.tender_id AND o.project_id = t.project_id AND o.tender_id IS NULL $$;

-- An item's own value of a field removed (ArticleFieldData.Revert). A guess at what the parent's value standing again means:
-- nothing here copies a parent item's values down to its sub-items (no row sets inherited_from), so the field reads empty.
CREATE FUNCTION delete_overwritten_article_data(item integer, flag text, grp text, element text, field text) RETURNS boolean AS $$
    DELETE FROM article_data WHERE article_id = item AND flag_no = flag AND group_no = grp AND group_element_no = element AND field_no = field;
    SELECT true $$ LANGUAGE sql;

-- Whether a level is an item's level or one above it (Article.Placement), and whether an item level lies below another
-- (ArticleManager: a tender group set on a level and the levels below it).
CREATE FUNCTION levels_above_article(item integer, level integer) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT EXISTS (SELECT 1 FROM article a WHERE a.article_id = item
        AND (a.level_id = level OR level IN (SELECT parent_id FROM article_func_structure_tree_helper WHERE child_id = a.level_id))) $$;
CREATE FUNCTION article_level_is_child(parent_level integer, child_level integer) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT EXISTS (SELECT 1 FROM article_func_structure_tree_helper WHERE parent_id = parent_level AND child_id = child_level) $$;

-- A system moved to another project with its components and their documents (TdbViewWindow's move of systems), all
-- under the contract chosen; the room links are cleared, as rooms belong to a project. A number the target project
-- holds already stops the move (the unique keys; the window stops at the first system that fails).
CREATE FUNCTION move_system(sys integer, to_project text, contract text) RETURNS boolean AS $$
    UPDATE tdb_system SET project_id = to_project, contract_no = contract, room_id = NULL WHERE id = sys;
    UPDATE tdb_component SET project_id = to_project, contract_no = contract, room_id = NULL WHERE system = sys;
    UPDATE tdb_file SET project_id = to_project, contract_no = contract
    WHERE fileid IN (SELECT fileid FROM tdb_system_file_map WHERE system_id = sys
                     UNION SELECT m.fileid FROM tdb_component_file_map m JOIN tdb_component c ON c.id = m.component_id WHERE c.system = sys);
    SELECT true $$ LANGUAGE sql;

-- Rooms, data sheets, zones, integrity rules and logs the VO classes read (003 Room, StandardRoom, the RFP*FieldData
-- managers, Zone, RoomLevel; 014/021 RoomManager, the integrity rule and rule run windows, ZoneTypeDetailViewModel;
-- 060's IFC readers and writers and the equipment exporters).

-- A zone's type by name, as the VO zone code writes and reads it (Zone.Save, the zone lists); the newer code writes
-- the id, and the trigger fills whichever half a writer left out, as it does for the room maps above. A zone type or
-- zone renamed (ZoneType.Save, Zone.Save by name) takes its new name into the rows that name it (the zones, the room
-- maps, the zones' data-sheet values below).
ALTER TABLE zone ADD COLUMN zone_type text;
CREATE FUNCTION zone_fill_type_name_and_id() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF NEW.zone_type_id IS NULL OR (TG_OP = 'UPDATE' AND NEW.zone_type IS DISTINCT FROM OLD.zone_type
                                    AND NEW.zone_type_id IS NOT DISTINCT FROM OLD.zone_type_id) THEN
        SELECT id INTO NEW.zone_type_id FROM zone_type WHERE name = NEW.zone_type;
    END IF;
    IF NEW.zone_type_id IS NOT NULL THEN
        SELECT name INTO NEW.zone_type FROM zone_type WHERE id = NEW.zone_type_id;
    END IF;
    RETURN NEW;
END $$;
CREATE TRIGGER zone_type_name_and_id BEFORE INSERT OR UPDATE ON zone FOR EACH ROW EXECUTE PROCEDURE zone_fill_type_name_and_id();

CREATE FUNCTION zone_rename() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF TG_TABLE_NAME = 'zone_type' THEN
        UPDATE zone SET zone_type = NEW.name WHERE zone_type_id = NEW.id;
        UPDATE zone_room_map SET zone_type = NEW.name WHERE zone_type_id = NEW.id;
        UPDATE zone_std_room_map SET zone_type = NEW.name WHERE zone_type_id = NEW.id;
        UPDATE rfp_data_zone SET zone_type = NEW.name WHERE zone_type = OLD.name;
    ELSE
        UPDATE zone_room_map SET zone = NEW.name WHERE zone_id = NEW.id;
        UPDATE zone_std_room_map SET zone = NEW.name WHERE zone_id = NEW.id;
        UPDATE rfp_data_zone SET zone = NEW.name WHERE zone_type = NEW.zone_type AND zone = OLD.name;
    END IF;
    RETURN NULL;
END $$;

-- A zone's data-sheet values (RfpZoneFieldData: keyed by the zone type's and the zone's names), which the rooms and
-- room templates in the zone show read-only (get_rfp2).
CREATE TABLE rfp_data_zone (
    zone_type text,
    zone text,
    flag_no text,
    group_no text,
    group_element_no text,
    field_no text,
    text_data text,
    numeric_data numeric,
    logical_data boolean,
    html_data text
);
CREATE TRIGGER zone_type_rename AFTER UPDATE OF name ON zone_type FOR EACH ROW WHEN (OLD.name IS DISTINCT FROM NEW.name)
    EXECUTE PROCEDURE zone_rename();
CREATE TRIGGER zone_rename AFTER UPDATE OF name ON zone FOR EACH ROW WHEN (OLD.name IS DISTINCT FROM NEW.name)
    EXECUTE PROCEDURE zone_rename();

-- The rooms in a zone, in any project (Zone.Save counts those of other projects before a delete).
CREATE FUNCTION rooms_in_zone(type_name text, zone_name text) RETURNS SETOF integer LANGUAGE sql STABLE AS $$
    SELECT m.room FROM zone_room_map m JOIN room r ON r.id = m.room
    WHERE m.zone_type = type_name AND m.zone = zone_name AND NOT r.deleted $$;

-- The sums of zone_type_sums_by_id for a zone type given by name, keyed by the zone's name (ZoneTypeDetailViewModel).
CREATE FUNCTION zone_type_sums(type_name text, project text)
RETURNS TABLE (zone text, no_rooms integer, no_std_rooms integer, sum_programmed numeric, sum_programmed_gross numeric, sum_aqtual numeric)
LANGUAGE sql STABLE AS $$
    SELECT z.name, s.no_rooms, s.no_std_rooms, s.sum_programmed, s.sum_programmed_gross, s.sum_aqtual
    FROM zone_type t, zone_type_sums_by_id(t.id, project) s JOIN zone z ON z.id = s.id
    WHERE t.name = type_name $$;

-- Change logs of the data sheets' own values (the history window's dates and values, last changed of a room and a
-- template): one row per value written, changed or removed, with the value after the change (none after a removal),
-- filled by triggers as the finishes' logs are. A room's log keeps its own values only (rfp_data_room).
CREATE TABLE log_rfp_data_room (LIKE log_room_surface_treatment_data_room INCLUDING DEFAULTS);
CREATE TABLE log_rfp_data_std_room (LIKE log_room_surface_treatment_data_room INCLUDING DEFAULTS);

CREATE FUNCTION log_rfp_data() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE r record; item integer;
BEGIN
    IF TG_OP = 'DELETE' THEN
        r := OLD;
    ELSE
        r := NEW;
    END IF;
    IF TG_TABLE_NAME = 'rfp_values' THEN
        IF r.source IS NOT NULL AND r.source <> 'rfp_data_room' THEN
            RETURN NULL;
        END IF;
        item := r.id;
    ELSE
        item := r.room;
    END IF;
    EXECUTE format('INSERT INTO %I (room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data, action)
                    VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10)', CASE TG_TABLE_NAME WHEN 'rfp_values' THEN 'log_rfp_data_room' ELSE 'log_rfp_data_std_room' END)
        USING item, r.flag_no, r.group_no, r.group_element_no, r.field_no,
              CASE WHEN TG_OP <> 'DELETE' THEN r.text_data END, CASE WHEN TG_OP <> 'DELETE' THEN r.numeric_data END,
              CASE WHEN TG_OP <> 'DELETE' THEN r.logical_data END, CASE WHEN TG_OP <> 'DELETE' THEN r.html_data END, TG_OP;
    RETURN NULL;
END $$;
CREATE TRIGGER log_rfp_data_room AFTER INSERT OR UPDATE OR DELETE ON rfp_values FOR EACH ROW EXECUTE PROCEDURE log_rfp_data();
CREATE TRIGGER log_rfp_data_std_room AFTER INSERT OR UPDATE OR DELETE ON rfp_std_values FOR EACH ROW EXECUTE PROCEDURE log_rfp_data();

-- A room's data-sheet log rows (Room.GetLastChangedRFP).
CREATE FUNCTION get_rfp_room_log(room_id integer) RETURNS SETOF log_rfp_data_room LANGUAGE sql STABLE AS $$
    SELECT * FROM log_rfp_data_room WHERE room = room_id $$;

-- The core logs of rooms and room templates under the names the VO classes read them by (Room.GetLastChanged, the
-- room history log lists, StandardRoom's last changed): the log tables above, with the item's id as room.
CREATE VIEW log_room AS
    SELECT room_id AS room, id, source, field, action, time, old_value, new_value, note, change_list, username FROM log_room_view;
CREATE VIEW log_standard_room AS
    SELECT standard_room_id AS room, id, source, field, action, time, old_value, new_value, note, change_list, username FROM log_standard_room_view;

-- The values of a room's or room template's data sheet (RFPFieldDataManager, StdRFPFieldDataManager; room and template
-- ids come from one sequence): its own values, then for a room taking or deriving its sheet from a template (rfp_type
-- 2, 3) the template's values of the fields it has none of, then the values of its zones (and of its template's
-- zones) of the fields neither gives, the first zone by name where two give one. The code does not tell whether a
-- zone's value overrides the room's; read plainly, it stands where the room has none. table_name tells where a row is
-- kept; has_std_data and std_* give the template's value a derived room's own row remembers; zone_type and zone
-- name a zone row's zone (the field's tooltip).
CREATE FUNCTION get_rfp2(item integer)
RETURNS TABLE (room integer, flag_no text, group_no text, group_element_no text, field_no text, text_data text, numeric_data numeric,
               logical_data boolean, html_data text, table_name text, has_std_data boolean, std_text_data text,
               std_numeric_data numeric, std_logical_data boolean, std_html_data text, zone_type text, zone text)
LANGUAGE sql STABLE AS $$
    WITH template AS (SELECT rfp_standard_room AS id FROM room WHERE id = item AND rfp_type IN (2, 3)),
    own AS (
        SELECT d.room, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.text_data, d.numeric_data, d.logical_data, d.html_data,
               'rfp_data_room'::text AS table_name, COALESCE(d.has_std_data, false) AS has_std_data, d.std_text_data, d.std_numeric_data,
               d.std_logical_data, d.std_html_data
        FROM rfp_data_room d WHERE d.room = item
        UNION ALL
        SELECT item, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.text_data, s.numeric_data, s.logical_data, s.html_data,
               'rfp_data_std_room'::text, s.room <> item, s.text_data, s.numeric_data, s.logical_data, s.html_data
        FROM rfp_std_values s
        WHERE (s.room = item OR s.room = (SELECT id FROM template))
          AND NOT EXISTS (SELECT 1 FROM rfp_data_room d WHERE d.room = item
                          AND (d.flag_no, d.group_no, d.group_element_no, d.field_no) = (s.flag_no, s.group_no, s.group_element_no, s.field_no)))
    SELECT own.*, NULL::text, NULL::text FROM own
    UNION ALL
    SELECT * FROM (
        SELECT DISTINCT ON (z.flag_no, z.group_no, z.group_element_no, z.field_no)
               item, z.flag_no, z.group_no, z.group_element_no, z.field_no, z.text_data, z.numeric_data, z.logical_data, z.html_data,
               'rfp_data_zone'::text, false, NULL::text, NULL::numeric, NULL::boolean, NULL::text, z.zone_type, z.zone
        FROM rfp_data_zone z
        WHERE (z.zone_type, z.zone) IN (SELECT m.zone_type, m.zone FROM zone_room_map m WHERE m.room = item
                                        UNION SELECT m.zone_type, m.zone FROM zone_std_room_map m WHERE m.room = item OR m.room = (SELECT id FROM template))
          AND NOT EXISTS (SELECT 1 FROM own WHERE (own.flag_no, own.group_no, own.group_element_no, own.field_no) = (z.flag_no, z.group_no, z.group_element_no, z.field_no))
        ORDER BY z.flag_no, z.group_no, z.group_element_no, z.field_no, z.zone_type, z.zone) zones $$;

-- A room's own values as they stood at the end of a day (RFPFieldHistoryDataManager, the date RFPWindow's history
-- picks): per field the last log row up to then, unless it was a removal; a value changed since then is marked
-- 'changed' (DynamicDerivedFieldDataCommon's mark).
CREATE FUNCTION get_rfp2(item integer, day timestamp)
RETURNS TABLE (room integer, flag_no text, group_no text, group_element_no text, field_no text, text_data text, numeric_data numeric,
               logical_data boolean, html_data text, table_name text, has_std_data boolean, std_text_data text,
               std_numeric_data numeric, std_logical_data boolean, std_html_data text, zone_type text, zone text)
LANGUAGE sql STABLE AS $$
    SELECT l.room, l.flag_no, l.group_no, l.group_element_no, l.field_no, l.text_data, l.numeric_data, l.logical_data, l.html_data,
           CASE WHEN EXISTS (SELECT 1 FROM log_rfp_data_room n WHERE n.room = item AND n.time >= day::date + 1
                             AND (n.flag_no, n.group_no, n.group_element_no, n.field_no) = (l.flag_no, l.group_no, l.group_element_no, l.field_no))
                THEN 'changed' ELSE 'rfp_data_room' END,
           false, NULL::text, NULL::numeric, NULL::boolean, NULL::text, NULL::text, NULL::text
    FROM (SELECT DISTINCT ON (flag_no, group_no, group_element_no, field_no) *
          FROM log_rfp_data_room
          WHERE room = item AND time < day::date + 1
          ORDER BY flag_no, group_no, group_element_no, field_no, time DESC) l
    WHERE l.action <> 'DELETE' $$;

-- A room's data sheet copied from a room template (type 4, Room.CreateCopiedRFP): the template's values become the
-- room's own, as create_copied_room_surface_treatment does for the finishes.
CREATE FUNCTION create_copied_rfp(to_room integer, std_room integer) RETURNS boolean AS $$
BEGIN
    DELETE FROM rfp_values WHERE id = to_room;
    INSERT INTO rfp_values (id, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data, source)
    SELECT to_room, flag_no, group_no, group_element_no, field_no, text_data, numeric_data, logical_data, html_data, 'rfp_data_room'
    FROM rfp_std_values WHERE room = std_room;
    UPDATE room SET rfp_type = 4, rfp_standard_room = std_room WHERE id = to_room;
    RETURN true;
END $$ LANGUAGE plpgsql;

-- One room copied onto a level (014/021 RoomManager.CopyRoom), as copy_rooms copies it: its data sheet values,
-- classifications, measurements and item lists, without its number; and its named sub-areas (room_sqm, below).
-- "mark" marks the original deleted with the reason. Returns the new id.
CREATE FUNCTION copy_room(from_room integer, new_level integer, mark boolean, reason text) RETURNS integer AS $$
DECLARE new_id integer;
BEGIN
    new_id := (copy_rooms(ARRAY[from_room], new_level, mark, reason, false, 1))[1];
    UPDATE room_sqm n SET sqm = o.sqm FROM room_sqm o WHERE o.room = from_room AND n.room = new_id AND n.name = o.name;
    RETURN new_id;
END $$ LANGUAGE plpgsql;

-- Whether a room level is the room's level or one above it (Room.GetLevelNames).
CREATE FUNCTION levels_above_room(room_id integer, level_id integer) RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT level_id = r.level OR level_id IN (SELECT parent_id FROM room_function_structure_tree_helper WHERE child_id = r.level)
    FROM room r WHERE r.id = room_id $$;

-- A room's named sub-areas (Room.LoadSqms/SetSqm, the room lists' programmed area columns, the room import): one row
-- per room and area name of sqm_name (the settings' area names), made when either is added; the code only updates
-- them. An area can't be negative (SQLQuery's room_sqm_sqm_check message).
CREATE TABLE sqm_name (
    id serial PRIMARY KEY,
    name text
);
CREATE TABLE room_sqm (
    room integer,
    name text,
    sqm numeric CHECK (sqm >= 0)
);
CREATE FUNCTION room_sqm_rows() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF TG_TABLE_NAME = 'room' THEN
        INSERT INTO room_sqm (room, name) SELECT NEW.id, name FROM sqm_name;
    ELSE
        INSERT INTO room_sqm (room, name) SELECT id, NEW.name FROM room;
    END IF;
    RETURN NULL;
END $$;
CREATE TRIGGER room_sqm_rows AFTER INSERT ON room FOR EACH ROW EXECUTE PROCEDURE room_sqm_rows();
CREATE TRIGGER room_sqm_rows AFTER INSERT ON sqm_name FOR EACH ROW EXECUTE PROCEDURE room_sqm_rows();

-- When a room's item list was made (Room.GetEquipmentListCreated, the room lists' list columns).
ALTER TABLE room_equipment_type ADD COLUMN created timestamp DEFAULT now();

-- Versions of the rooms' occurrences and of the room templates' item rows (the item lists' created and last changed,
-- the exporters' changed dates, the log of a list's occurrences, the occurrence search): each insert or update
-- closes the row's current version (version_end 'infinity') and opens a new one; a delete closes it. The VO name of
-- a room's occurrences is article_room_quantity, and of their versions article_room_quantity_version. Changes to the
-- template rows are also logged one row each (StandardRoom's last changed). A template row is known by its template
-- and quantity id (a copied template's rows keep the quantity ids of the original's).
CREATE TABLE occurrence_version (
    version serial PRIMARY KEY,
    prev_version integer,
    occurrence_id integer,
    room_id integer,
    article_id integer,
    quantity_id integer,
    equipment_list_type_id integer,
    classification_number text,
    quantity integer,
    existing_quantity integer,
    version_start timestamp DEFAULT now(),
    version_end timestamp DEFAULT 'infinity',
    username text DEFAULT current_user
);
CREATE VIEW article_room_quantity_version AS SELECT * FROM occurrence_version;
CREATE TABLE article_std_room_quantity_version (
    version serial PRIMARY KEY,
    prev_version integer,
    room_id integer,
    article_id integer,
    quantity_id integer,
    equipment_list_type_id integer,
    quantity integer,
    version_start timestamp DEFAULT now(),
    version_end timestamp DEFAULT 'infinity',
    username text DEFAULT current_user
);
CREATE TABLE log_article_std_room_quantity (
    room_id integer,
    article_id integer,
    quantity_id integer,
    equipment_list_type_id integer,
    quantity integer,
    action text,
    time timestamp DEFAULT now(),
    username text DEFAULT current_user
);

CREATE FUNCTION record_quantity_version() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE prev integer;
BEGIN
    IF TG_TABLE_NAME = 'occurrence' THEN
        IF TG_OP <> 'INSERT' THEN
            UPDATE occurrence_version SET version_end = now() WHERE occurrence_id = OLD.occurrence_id AND version_end = 'infinity'
            RETURNING version INTO prev;
        END IF;
        IF TG_OP <> 'DELETE' THEN
            INSERT INTO occurrence_version (prev_version, occurrence_id, room_id, article_id, quantity_id, equipment_list_type_id,
                                            classification_number, quantity, existing_quantity)
            VALUES (prev, NEW.occurrence_id, NEW.room_id, NEW.article_id, NEW.quantity_id, NEW.equipment_list_type_id,
                    NEW.classification_number, NEW.quantity, NEW.existing_quantity);
        END IF;
    ELSE
        IF TG_OP <> 'INSERT' THEN
            UPDATE article_std_room_quantity_version SET version_end = now()
            WHERE room_id = OLD.room_id AND quantity_id = OLD.quantity_id AND version_end = 'infinity'
            RETURNING version INTO prev;
            INSERT INTO log_article_std_room_quantity (room_id, article_id, quantity_id, equipment_list_type_id, quantity, action)
            VALUES (OLD.room_id, OLD.article_id, OLD.quantity_id, OLD.equipment_list_type_id, CASE WHEN TG_OP = 'UPDATE' THEN NEW.quantity END, TG_OP);
        END IF;
        IF TG_OP <> 'DELETE' THEN
            INSERT INTO article_std_room_quantity_version (prev_version, room_id, article_id, quantity_id, equipment_list_type_id, quantity)
            VALUES (prev, NEW.room_id, NEW.article_id, NEW.quantity_id, NEW.equipment_list_type_id, NEW.quantity);
        END IF;
        IF TG_OP = 'INSERT' THEN
            INSERT INTO log_article_std_room_quantity (room_id, article_id, quantity_id, equipment_list_type_id, quantity, action)
            VALUES (NEW.room_id, NEW.article_id, NEW.quantity_id, NEW.equipment_list_type_id, NEW.quantity, TG_OP);
        END IF;
    END IF;
    RETURN NULL;
END $$;
CREATE TRIGGER occurrence_version AFTER INSERT OR UPDATE OR DELETE ON occurrence FOR EACH ROW EXECUTE PROCEDURE record_quantity_version();
CREATE TRIGGER article_std_room_quantity_version AFTER INSERT OR UPDATE OR DELETE ON article_std_room_quantity
    FOR EACH ROW EXECUTE PROCEDURE record_quantity_version();

-- The item rows of rooms and room templates as the VO item lists, importers, rule checks and IFC writers read them:
-- 'room' (and 'room-no-subarticle', without sub-item occurrences) those of a room, with its template's rows for an
-- item list it takes from the template (type 2), or of a room template; 'article-only-room' an item's occurrences in
-- rooms, 'article-only-stdroom' its rows in room templates, 'all-only-stdroom' every template row. gross is the
-- quantity, net the quantity less what exists; the prices are those quantities times the item's price; status is the
-- room's list status (room_equipment_type); table_name tells where a row is kept. A template row has no project, no
-- existing quantity and no sub-item parent; no_subarticle counts an occurrence's sub-item occurrences (as
-- purchase_occurrence's planned_no_subarticle), a template row's item's sub-items.
CREATE TYPE article_occurence_row AS (room_id integer, room_func_no text, name text, article_id integer, article_func_no text,
               article_name text, quantity_id integer, quantity integer, gross integer, net integer, existing_quantity integer,
               real_existing_quantity integer, priority text, status text, table_name text, equipment_list_type_id integer,
               project_id text, owner text, to_tender boolean, comment text, responsibility text, no_subarticle integer,
               gross_price numeric, net_price numeric, sub_article_parent_id integer, article_sub_category_id integer,
               occurrence_id integer);
CREATE FUNCTION article_occurence(kind text, item integer) RETURNS SETOF article_occurence_row LANGUAGE sql STABLE AS $$
    SELECT o.room_id, r.room_func_no, r.name, o.article_id, a.article_func_no, a.name, o.quantity_id, o.quantity, o.quantity,
           COALESCE(o.quantity, 0) - COALESCE(o.existing_quantity, 0), o.existing_quantity, o.real_existing_quantity, o.priority,
           room_equipment_type(o.room_id, o.equipment_list_type_id), 'article_room_quantity'::text, o.equipment_list_type_id, o.project_id,
           o.owner, o.to_tender, o.comment, o.responsibility,
           (SELECT count(*)::integer FROM occurrence s WHERE s.parent_occurrence_id = o.occurrence_id),
           (o.quantity * a.price)::numeric, ((COALESCE(o.quantity, 0) - COALESCE(o.existing_quantity, 0)) * a.price)::numeric,
           (SELECT p.article_id FROM occurrence p WHERE p.occurrence_id = o.parent_occurrence_id), o.article_sub_category_id, o.occurrence_id
    FROM occurrence o JOIN room r ON r.id = o.room_id LEFT JOIN article a ON a.article_id = o.article_id
    WHERE NOT r.deleted AND CASE kind
        WHEN 'room' THEN o.room_id = item
        WHEN 'room-no-subarticle' THEN o.room_id = item AND o.parent_occurrence_id IS NULL
        WHEN 'article-only-room' THEN o.article_id = item
        ELSE false END
    UNION ALL
    SELECT COALESCE(r.id, s.room_id), COALESCE(r.room_func_no, t.room_func_no), COALESCE(r.name, t.name), s.article_id, a.article_func_no,
           a.name, s.quantity_id, s.quantity, s.quantity, s.quantity, 0, 0, s.priority,
           CASE WHEN r.id IS NOT NULL THEN room_equipment_type(r.id, s.equipment_list_type_id) END, 'article_std_room_quantity'::text,
           s.equipment_list_type_id, (SELECT l.project_id FROM room_function_structure l WHERE l.id = r.level), s.owner, false, s.comment,
           NULL::text, (SELECT count(*)::integer FROM article_sub_article sub WHERE sub.parent_id = s.article_id),
           (s.quantity * a.price)::numeric, (s.quantity * a.price)::numeric, NULL::integer, NULL::integer, NULL::integer
    FROM article_std_room_quantity s
    JOIN standard_room t ON t.id = s.room_id
    LEFT JOIN room_equipment_type e ON kind IN ('room', 'room-no-subarticle') AND e.room_id = item AND e.type = 2
        AND e.standard_room_id = s.room_id AND e.equipment_list_type_id = s.equipment_list_type_id
    LEFT JOIN room r ON r.id = e.room_id
    LEFT JOIN article a ON a.article_id = s.article_id
    WHERE CASE kind
        WHEN 'room' THEN s.room_id = item OR r.id IS NOT NULL
        WHEN 'room-no-subarticle' THEN s.room_id = item OR r.id IS NOT NULL
        WHEN 'article-only-stdroom' THEN s.article_id = item
        WHEN 'all-only-stdroom' THEN true
        ELSE false END $$;
CREATE FUNCTION article_occurence(kind text, item integer, list integer) RETURNS SETOF article_occurence_row LANGUAGE sql STABLE AS $$
    SELECT * FROM article_occurence(kind, item) WHERE equipment_list_type_id = list $$;

-- A room template's item row of quantity n split into n rows of quantity one (the template's item list window; a
-- room's occurrences split by split_article_occurrences_by_occurrence_id): each new row gets its own quantity id.
CREATE FUNCTION split_article_occurrences(split_quantity integer) RETURNS boolean LANGUAGE sql AS $$
    INSERT INTO article_std_room_quantity (room_id, article_id, category_id, quantity, comment, table_name, occurrence_permission, sub_id,
                                           equipment_list_type_id, owner, priority)
    SELECT s.room_id, s.article_id, s.category_id, 1, s.comment, s.table_name, s.occurrence_permission, s.sub_id, s.equipment_list_type_id,
           s.owner, s.priority
    FROM article_std_room_quantity s, generate_series(2, s.quantity) WHERE s.quantity_id = split_quantity;
    UPDATE article_std_room_quantity SET quantity = LEAST(quantity, 1) WHERE quantity_id = split_quantity;
    SELECT true $$;

-- A copy of a room's occurrence given by its quantity id (004 OccurrenceService.SplitOutOccurrence), as copy_occurrence
-- makes it; the first occurrence of that quantity id where several share it (the units of one row a split left in its
-- room). Returns the new id.
CREATE FUNCTION copy_article_occurrence(from_quantity integer, new_quantity integer, new_existing_quantity integer) RETURNS integer
LANGUAGE sql AS $$
    SELECT copy_occurrence((SELECT min(occurrence_id) FROM occurrence WHERE quantity_id = from_quantity), new_quantity, new_existing_quantity) $$;

-- A data-sheet field's and an item form field's name as the rule lists show it (IntegrityRuleListWindow, RuleObject):
-- the tab's name and the group's, element's and field's labels joined by " - ", empty ones left out (as FieldCache
-- .FieldFlagNameWithoutDataTypeInfo joins them).
CREATE FUNCTION get_rfp_field_name(flag text, grp text, element text, field text) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT concat_ws(' - ', NULLIF(fl.name, ''), NULLIF(g.group_label, ''), NULLIF(e.group_element_label, ''), NULLIF(f.field_label, ''))
    FROM rfp_field f
    LEFT JOIN rfp_group_element e ON (e.flag_no, e.group_no, e.group_element_no) = (f.flag_no, f.group_no, f.group_element_no)
    LEFT JOIN rfp_group g ON (g.flag_no, g.group_no) = (f.flag_no, f.group_no)
    LEFT JOIN rfp_flag fl ON fl.flag_no = f.flag_no
    WHERE (f.flag_no, f.group_no, f.group_element_no, f.field_no) = (flag, grp, element, field) $$;
CREATE FUNCTION get_article_field_name(flag text, grp text, element text, field text) RETURNS text LANGUAGE sql STABLE AS $$
    SELECT concat_ws(' - ', NULLIF(fl.name, ''), NULLIF(g.group_label, ''), NULLIF(e.group_element_label, ''), NULLIF(f.field_label, ''))
    FROM article_field f
    LEFT JOIN article_group_element e ON (e.flag_no, e.group_no, e.group_element_no) = (f.flag_no, f.group_no, f.group_element_no)
    LEFT JOIN article_group g ON (g.flag_no, g.group_no) = (f.flag_no, f.group_no)
    LEFT JOIN article_flag fl ON fl.flag_no = f.flag_no
    WHERE (f.flag_no, f.group_no, f.group_element_no, f.field_no) = (flag, grp, element, field) $$;

-- Integrity rules (014/021 IntegrityRuleListWindow, RuleObject, IntegretyRuleEditWindow, RuleRunWindow; 013
-- IntegrityRuleService): each ties a field of the rooms' data sheet to a field of the items' form, by an operator
-- (=, <>, <, <=, >, >=) or as a countdown, with a severity.
CREATE TABLE rfp_article_constraint (
    id serial PRIMARY KEY,
    rfp_flag_no text,
    rfp_group_no text,
    rfp_group_element_no text,
    rfp_field_no text,
    article_flag_no text,
    article_group_no text,
    article_group_element_no text,
    article_field_no text,
    count_down boolean NOT NULL DEFAULT false,
    operator text,
    severity integer
);

-- Where a rule fails in a room. The rules' wording is in language texts the tree does not hold, so the check takes
-- the plainest reading: a value is "given" when it is yes, a number other than 0 or a text that isn't empty, and yes/no
-- compares as 1/0. An operator rule fails for an item in the room whose value, set against the room's value by the
-- operator (item operator room), is false; a countdown rule fails in a room whose field is given when no item in the
-- room gives the item field (one row without an item). Those are the room's underprogrammed failures; reverse lists
-- the overprogrammed ones instead: each item in the room that gives the item field where the room does not give its
-- field. The room's value is its data sheet's as get_rfp2 gives it, the item's its form value; the items are those
-- article_occurence lists for the room.
CREATE TYPE rule_failure_row AS (rule_id integer, room_id integer, room_func_no text, room_name text, severity integer, article_id integer,
               article_func_no text, article_name text, article_field text, article_value text, rfp_field text, rfp_value text);
CREATE FUNCTION check_rule_in_room(rule integer, room_to_check integer, reverse boolean) RETURNS SETOF rule_failure_row LANGUAGE sql STABLE AS $$
    WITH c AS (SELECT * FROM rfp_article_constraint WHERE id = rule),
    rv AS (SELECT COALESCE(bool_or(COALESCE(v.logical_data, v.numeric_data <> 0, v.text_data <> '', false)), false) AS given,
                  max(COALESCE(v.numeric_data, v.logical_data::integer)) AS number,
                  max(COALESCE(v.numeric_data::text, v.logical_data::text, v.text_data)) AS value
           FROM c JOIN get_rfp2(room_to_check) v
               ON (v.flag_no, v.group_no, v.group_element_no, v.field_no) = (c.rfp_flag_no, c.rfp_group_no, c.rfp_group_element_no, c.rfp_field_no)),
    av AS (SELECT a.article_id, a.article_func_no, a.name,
                  COALESCE(d.logical_data, d.numeric_data <> 0, d.text_data <> '', false) AS given,
                  COALESCE(d.numeric_data, d.logical_data::integer) AS number,
                  COALESCE(d.numeric_data::text, d.logical_data::text, d.text_data) AS value
           FROM c CROSS JOIN (SELECT DISTINCT o.article_id FROM article_occurence('room', room_to_check) o) i
           JOIN article a ON a.article_id = i.article_id
           LEFT JOIN article_data d ON d.article_id = a.article_id
               AND (d.flag_no, d.group_no, d.group_element_no, d.field_no) = (c.article_flag_no, c.article_group_no, c.article_group_element_no, c.article_field_no)),
    failing AS (
        SELECT NULL::integer AS article_id, NULL::text AS article_func_no, NULL::text AS name, NULL::text AS value
        FROM c, rv WHERE NOT reverse AND c.count_down AND rv.given AND NOT EXISTS (SELECT 1 FROM av WHERE av.given)
        UNION ALL
        SELECT av.article_id, av.article_func_no, av.name, av.value FROM c, rv, av
        WHERE NOT reverse AND NOT c.count_down AND NOT COALESCE(CASE c.operator
            WHEN '=' THEN av.number = rv.number WHEN '<>' THEN av.number <> rv.number WHEN '<' THEN av.number < rv.number
            WHEN '<=' THEN av.number <= rv.number WHEN '>' THEN av.number > rv.number WHEN '>=' THEN av.number >= rv.number END, true)
        UNION ALL
        SELECT av.article_id, av.article_func_no, av.name, av.value FROM rv, av WHERE reverse AND av.given AND NOT rv.given)
    SELECT c.id, r.id, r.room_func_no, r.name, c.severity, f.article_id, f.article_func_no, f.name,
           get_article_field_name(c.article_flag_no, c.article_group_no, c.article_group_element_no, c.article_field_no), f.value,
           get_rfp_field_name(c.rfp_flag_no, c.rfp_group_no, c.rfp_group_element_no, c.rfp_field_no), rv.value
    FROM c, rv, failing f, room r WHERE r.id = room_to_check $$;

-- Every rule's failures in a room, under- and overprogrammed (RuleRunWindow.CheckRoom, IntegrityRuleService).
CREATE FUNCTION check_rules_in_room2(room_to_check integer) RETURNS SETOF rule_failure_row LANGUAGE sql STABLE AS $$
    SELECT f.* FROM rfp_article_constraint c, check_rule_in_room(c.id, room_to_check, false) f
    UNION ALL
    SELECT f.* FROM rfp_article_constraint c, check_rule_in_room(c.id, room_to_check, true) f $$;

-- One rule's failures (under- or, with reverse, overprogrammed) in the rooms of a level and of the levels below it
-- (RuleRunWindow.CheckProject, one call per top level of the project).
CREATE FUNCTION check_rule_in_level(level_id integer, rule integer, reverse boolean) RETURNS SETOF rule_failure_row LANGUAGE sql STABLE AS $$
    SELECT f.* FROM room r, check_rule_in_room(rule, r.id, reverse) f
    WHERE NOT r.deleted AND (r.level = level_id OR r.level IN (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = level_id)) $$;

-- Notes on the function planner's form elements, of a room level and of a project (FunctionProgramElementNote: ids
-- from <table>_id_seq).
CREATE TABLE function_program_function_structure_element_note (
    id serial PRIMARY KEY,
    level_id integer,
    note text,
    flag_no text,
    group_no text,
    group_element_no text
);
CREATE TABLE function_program_project_element_note (
    id serial PRIMARY KEY,
    project_no text,
    note text,
    flag_no text,
    group_no text,
    group_element_no text
);
